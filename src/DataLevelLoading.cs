/*
 * Keeps references to player pools, bullets, level prefabs, the enemy pool and backgrounds for
 * loading a level.
 */
using Sirenix.OdinInspector;
using UnityEngine;


[CreateAssetMenu(fileName = "DataLoadingLevel", menuName = "DataEntity/Create Data Loading Level", order = 1)]
public class DataLevelLoading : ScriptableObject
{
    public GameObject[] listDataPlayerPool;
    public GameObject[] listBulletPlayerWithEnemy;
    public GameObject[] listLevelPrefabs;
    public GameObject enemyPrefabsPool;
    public GameObject[] listBackground;
}
