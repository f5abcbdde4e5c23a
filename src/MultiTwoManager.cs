using UnityEngine;

/// <summary>
/// Counts the gun children (ChildTrigger) of a two-part enemy that are still alive.
/// </summary>
public class MultiTwoManager : MonoBehaviour
{
    public int ValNumberGunChild { get; set; }

    private void Awake()
    {
        ValNumberGunChild = GetComponentsInChildren<ChildTrigger>().Length;
    }
}
