using UnityEngine;

/// <summary>
/// Holds spawn debug data, a gizmo colour and a switch. It has no behaviour of its own.
/// </summary>
public class SpawnDebug : MonoBehaviour
{
    public SpawnDebugPosition data;
    
    public Color gizmo;

    public bool switchDebug;
    // Start is called before the first frame update
    void Start()
    {
     
    }
}
