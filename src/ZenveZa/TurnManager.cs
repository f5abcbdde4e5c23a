using System;
using System.Collections;
using System.Collections.Generic;
using SWS;
using UnityEngine;

namespace ZenveZa
{
    /// <summary>
    /// The enemy set-up a turn spawns; the actions are hooked on each spawned enemy.
    /// </summary>
    [Serializable]
    public class MiniTurn
    {
        public GameObject enemyPrefab;
        public PointAndAction[] pointAndAction = new PointAndAction[0];
    }

    public enum TypeSetPath
    {
        PathTurnES,
        NewPathES,
        AddNewDefault
    }

    [Flags]
    public enum ActionSetPath
    {
        SpeedChange = 1,
        PauseMove = 2,
        Shotting = 4
    }

    /// <summary>
    /// One group of enemies of a wave. Subclasses spawn in BeginTurn (parented to this object, so a
    /// dying enemy finds its turn) and pass each enemy to InitEnemy; the turn ends when enemyRemain
    /// reaches 0.
    /// </summary>
    public class TurnManager : MonoBehaviour
    {
        public PathManager path;
        public float timeToBegin;
        public float timeToNextEnemy;
        [HideInInspector] public int totalEnemy;
        [HideInInspector] public int enemyRemain;
        public Action endTurnEvent;
        protected List<BaseEnemy> enemyList = new List<BaseEnemy>();
        protected bool isRunning;
        private int spawned;

        public bool IsRunning
        {
            get { return isRunning; }
        }

        /// <summary>
        /// Called by the wave: begins the turn timeToBegin seconds later.
        /// </summary>
        public void StartTurn()
        {
            this.Delay(timeToBegin, BeginTurn);
        }

        protected virtual void BeginTurn()
        {
            enemyRemain = totalEnemy;
            isRunning = true;
            StartCoroutine(WaitAllEnemyGone());
        }

        private IEnumerator WaitAllEnemyGone()
        {
            while (enemyRemain > 0)
            {
                yield return null;
            }
            spawned = 0;
            EndTurn();
        }

        protected virtual void EndTurn()
        {
            if (isRunning)
            {
                isRunning = false;
                if (endTurnEvent != null) endTurnEvent.Invoke();
            }
        }

        /// <summary>
        /// Readies a spawned enemy: numbers it within the turn, restarts it and sends it along the
        /// turn's path with the mini-turn's actions.
        /// </summary>
        protected void InitEnemy(BaseEnemy enemy, MiniTurn miniTurn)
        {
            enemy.index = spawned++;
            enemy.Restart();
            enemy.SetPathAndAction(path, miniTurn.pointAndAction);
            enemyList.Remove(enemy);
            enemyList.Add(enemy);
        }
    }
}
