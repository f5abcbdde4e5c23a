/*
 * Holds randomized movement settings for a boss in a ScriptableObject asset. One group picks
 * patrol speed, delay and target point from inspector ranges and lists, and the other picks a
 * speed and one path at random. Each getter draws a fresh random value on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Plugins.EntityToPlayerPrefs;
using DG.Tweening;

[CreateAssetMenu(fileName = "BossSystem", menuName = "DataEntity/Create Data Boss Sys", order = 1)]
public class BossSystem : ScriptableObject
{
    public MovingPatrolSys movingPatrol;
    public MovingPathSys movingPath;
}

[System.Serializable]
public class MovingPatrolSys
{
    [SerializeField] private Vector2 speed;
    [SerializeField] private Vector2 delay;
    public DG.Tweening.Ease easyType;

    [Sirenix.OdinInspector.ToggleGroup("Position")]
    [SerializeField] private bool Position;
    [Sirenix.OdinInspector.ToggleGroup("Position")]
    [SerializeField] private List<Vector2> positionDebug;

    public float GetSpeed()
    {
        // The float overload of Random.Range treats x as the minimum and y as the maximum, and
        // both ends are inclusive.
        return Random.Range(speed.x, speed.y);
    }

    public float GetDelay()
    {
        return Random.Range(delay.x, delay.y);
    }

    public Vector3 GetPosition()
    {
        // The chosen Vector2 widens to a Vector3 with z set to 0.
        return positionDebug[GetKeyPosition()];
    }

    private int GetKeyPosition()
    {
        // The int overload excludes the maximum, so a list of 4 gives indices 0 to 3. An empty
        // list yields 0, and the indexer above then throws.
        return Random.Range(0, positionDebug.Count);
    }
}


[System.Serializable]
public class MovingPathSys
{
    public Vector2 speed;
    [SerializeField] SWS.PathManager[] listPath;
    public float GetSpeed()
    {
        return Random.Range(speed.x, speed.y);
    }

    public SWS.PathManager GetAPath()
    {
        // This also uses the int overload, so the index never reaches listPath.Length.
        return listPath[Random.Range(0, listPath.Length)];
    }
}
