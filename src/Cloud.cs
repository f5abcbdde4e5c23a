/*
 * Invokes the Inspector-assigned eventDecorate one second after MoveToPosiion is called, using
 * LeanTween's delayed call.
 */
using UnityEngine;
using UnityEngine.Events;

public class Cloud : MonoBehaviour
{
    public UnityEvent eventDecorate;
    private Vector3 dir = Vector3.down, move = Vector3.zero;

    public void MoveToPosiion()
    {
        LeanTween.delayedCall(1, () => eventDecorate.Invoke());
    }
}
