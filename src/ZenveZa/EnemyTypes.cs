using System;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;

namespace ZenveZa
{
    public enum EnemyKilledBy
    {
        Player,
        DeadZone
    }

    /// <summary>
    /// A named action of an enemy, wired in the Inspector.
    /// </summary>
    [Serializable]
    public class EnemyAction
    {
        public string displayName;
        public UnityEvent action;
    }

    /// <summary>
    /// When the enemy action actionName runs; type is one of listType (x: waypoint, step or offset)
    /// or any other word for a delay of x milliseconds.
    /// </summary>
    [Serializable]
    public class PointAndAction
    {
        public static readonly string[] listType =
            { "waypoint", "trigger", "dead", "everyWaypoint", "indexWaypoint", "indexFromEnd", "forceRemove" };
        public string type;
        public int x;
        public string actionName;
    }

    public static class Const
    {
        /// <summary>
        /// Despawned enemies go back under the enemy pool.
        /// </summary>
        public static Transform EnemyPoolTransform
        {
            get { return PoolManager.Pools["EnemyPool"].transform; }
        }
    }
}
