using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor data: the path prefabs a PathPool is built from.
/// </summary>
public class SpawnDebugPosition : ScriptableObject
{
    public List<Transform> listPath;
}
