using System;
using System.Collections;
using PathologicalGames;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ZenveZa
{
    /// <summary>
    /// Small game helpers and MonoBehaviour/Transform extensions.
    /// </summary>
    public static class Fu
    {
        public static void SpawnExplosion(this GameObject prefab, Vector3 position, Quaternion rotation)
        {
            PoolManager.Pools["ExplosionPool"].Spawn(prefab, position, rotation);
        }

        /// <summary>
        /// 0..length-1 in random order.
        /// </summary>
        public static int[] BuildShuffledIndexArray(int length)
        {
            int[] a = new int[length];
            for (int i = 0; i < length; i++) a[i] = i;
            for (int i = length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                int t = a[i];
                a[i] = a[j];
                a[j] = t;
            }
            return a;
        }

        /// <summary>
        /// This runtime has no UI raycasts: buttons are pressed through their onClick, so a screen
        /// press is never over a UI object.
        /// </summary>
        public static bool IsPointerOverUIObject()
        {
            return false;
        }

        public static void Delay(this MonoBehaviour mb, float time, Action action)
        {
            mb.DoActionEveryTime(time, 1, action, false);
        }

        /// <summary>
        /// Runs action count times, time seconds apart; the first run is at once unless firstNow is
        /// false. Stops with the MonoBehaviour's coroutines.
        /// </summary>
        public static void DoActionEveryTime<T>(this T mb, float time, int count, Action action, bool firstNow = true)
            where T : MonoBehaviour
        {
            mb.StartCoroutine(Every(time, count, action, firstNow));
        }

        private static IEnumerator Every(float time, int count, Action action, bool firstNow)
        {
            for (int i = 0; i < count; i++)
            {
                if (i > 0 || !firstNow) yield return new WaitForSeconds(time);
                action();
            }
        }

        /// <summary>
        /// Turns the z angle toward target; offsetAngle is added (e.g. -90 for a sprite facing up).
        /// </summary>
        public static void LookAt2D(this Transform t, Transform target, float offsetAngle)
        {
            Vector3 d = target.position - t.position;
            t.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg + offsetAngle);
        }
    }

    public static class FuCore
    {
        public static Vector2 RotateVector2(Vector2 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }
    }
}
