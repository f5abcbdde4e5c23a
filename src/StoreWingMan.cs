/*
 * Links a gun level to the wingman gun prefab used at that level.
 */
using UnityEngine;

[System.Serializable]
public class StoreWingMan
{
    public int levelGun;
    public GameObject gunWingman;
}
