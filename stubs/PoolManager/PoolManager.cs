// Stand-in for PathologicalGames PoolManager: named pools that spawn and despawn reused copies.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
    public static class PoolManager {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPoolsDict () { Engine.OnReset += pools.Clear; }

        // A pool missing (or destroyed) is made on first use.
        public SpawnPool this[string name] {
            get {
                SpawnPool p;
                if (!pools.TryGetValue(name, out p) || p == null) p = new GameObject(name).AddComponent<SpawnPool>();
                return p;
            }
        }

        internal void Add (SpawnPool p) { pools[p.poolName] = p; }
    }

    [System.Serializable]
    public class PrefabPool {
        public Transform prefab;
        public int preloadAmount = 1;
    }

    public class PrefabsDict {
        readonly Dictionary<string, Transform> known = new Dictionary<string, Transform>();

        // Known prefabs first, else Resources/Prefabs/<name>.
        public Transform this[string name] {
            get {
                Transform t;
                if (known.TryGetValue(name, out t) && t != null) return t;
                GameObject go = Resources.Load<GameObject>("Prefabs/" + name);
                if (go == null) return null;
                return known[name] = go.transform;
            }
        }

        internal void Add (Transform prefab) { known[prefab.name] = prefab; }
    }

    public class SpawnPool : MonoBehaviour {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        public PrefabsDict prefabs { get; } = new PrefabsDict();

        readonly HashSet<Transform> spawned = new HashSet<Transform>();
        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly Dictionary<Transform, List<Transform>> free = new Dictionary<Transform, List<Transform>>();

        void Awake () {
            if (string.IsNullOrEmpty(poolName)) poolName = name;
            PoolManager.Pools.Add(this);
            // Each prefab's preloaded copies wait in the pool, made but never spawned (no OnSpawned/OnDespawned).
            foreach (PrefabPool p in _perPrefabPoolOptions) {
                if (p.prefab == null) continue;
                List<Transform> list = FreeOf(p.prefab);
                for (int i = 0; i < p.preloadAmount; i++) {
                    Transform t = Copy(p.prefab, Vector3.zero, Quaternion.identity);
                    t.gameObject.SetActive(false);
                    t.SetParent(transform);
                    list.Add(t);
                }
            }
        }

        List<Transform> FreeOf (Transform prefab) {
            List<Transform> list;
            if (!free.TryGetValue(prefab, out list)) {
                free[prefab] = list = new List<Transform>();
                prefabs.Add(prefab);
            }
            return list;
        }

        Transform Copy (Transform prefab, Vector3 pos, Quaternion rot) {
            Transform t = Instantiate(prefab.gameObject, pos, rot).transform;
            t.name = prefab.name + (prefabOf.Count + 1).ToString("000");
            prefabOf[t] = prefab;
            return t;
        }

        public Transform Spawn (Transform prefab, Vector3 pos, Quaternion rot, Transform parent = null) {
            List<Transform> list = FreeOf(prefab);
            Transform t = null;
            while (t == null && list.Count > 0) {
                t = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
            if (t == null) t = Copy(prefab, pos, rot);
            t.SetParent(parent != null ? parent : transform);
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
            spawned.Add(t);
            t.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return t;
        }

        public Transform Spawn (GameObject prefab, Vector3 pos, Quaternion rot, Transform parent = null) {
            return Spawn(prefab.transform, pos, rot, parent);
        }

        public Transform Spawn (GameObject prefab) { return Spawn(prefab.transform, Vector3.zero, Quaternion.identity); }

        public Transform Spawn (string prefabName, Vector3 pos, Quaternion rot) {
            return Spawn(prefabs[prefabName], pos, rot);
        }

        // Particle copies go back to the pool once their effect has played.
        public ParticleSystem Spawn (ParticleSystem prefab, Vector3 pos, Quaternion rot) {
            Transform t = Spawn(prefab.transform, pos, rot);
            ParticleSystem ps = t.GetComponent<ParticleSystem>();
            // Despawns after main.duration without checking for live particles, whereas
            // PoolManager despawns a particle copy only once the system is no longer alive.
            StartCoroutine(DespawnLater(t, ps.main.duration));
            return ps;
        }

        IEnumerator DespawnLater (Transform t, float seconds) {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(t)) Despawn(t);
        }

        public bool IsSpawned (Transform t) { return t != null && spawned.Contains(t); }

        public void Despawn (Transform t, Transform parent = null) {
            if (!spawned.Remove(t)) {
                Debug.LogWarning(poolName + ": " + (t == null ? "null" : t.name) + " is not spawned");
                return;
            }
            t.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            t.gameObject.SetActive(false);
            t.SetParent(parent != null ? parent : transform);
            free[prefabOf[t]].Add(t);
        }

        public void DespawnAll () {
            foreach (Transform t in new List<Transform>(spawned))
                if (t != null) Despawn(t); else spawned.Remove(t);
        }
    }
}
