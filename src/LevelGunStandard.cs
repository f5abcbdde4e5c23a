/*
 * Holds one gun level's damage, bullet speed, fire rate and bullet prefab, grouped in an Odin box.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class LevelGunStandard 
{
    [BoxGroup("Gun Standard", true, true)]
    public int damageGunStandard;
    [BoxGroup("Gun Standard")]
    public float speedGunStandard;
    [BoxGroup("Gun Standard")]
    public float rateGunStandard;
    [BoxGroup("Gun Standard")]
    public GameObject bulletStandardPrefab;
}
