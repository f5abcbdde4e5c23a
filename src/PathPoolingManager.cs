/*
 * Editor button that rebuilds the SpawnPool's prefab options. It clears them, then adds one entry
 * for each path prefab in pathData, each preloading 15 instances.
 */
using UnityEngine;
using PathologicalGames;
using Sirenix.OdinInspector;

public class PathPoolingManager : MonoBehaviour
{
    public SpawnDebugPosition pathData;
    SpawnPool pool;
    void Start()
    {

    }

    [Button(ButtonSizes.Small)]
    void GeneratePool()
    {
        pool = GetComponent<SpawnPool>();
        pool._perPrefabPoolOptions.Clear();
        for (int i = 0; i < pathData.listPath.Count; i++)
        {
            PrefabPool pathPrefabPool = new PrefabPool();
            pathPrefabPool.prefab = pathData.listPath[i];
            pathPrefabPool.preloadAmount = 15;
            pool._perPrefabPoolOptions.Add(pathPrefabPool);
        }
    }
}
