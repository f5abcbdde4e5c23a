/*
 * Each frame that time is not stopped, the object moves toward its target by xSpeed of the
 * remaining gap, so 0.15 over 10 units moves it 1.5.
 */
using UnityEngine;

public class TailMovment : MonoBehaviour
{
    public Transform tailTargetObj;
    Vector3 tailTarget;
    public float xSpeed = 0.15f;

    private void Update()
    {
        if (Time.timeScale.Equals(0f))
        {
            return;
        }
        tailTarget = tailTargetObj.position;
        transform.position = Vector3.Lerp(transform.position, tailTarget, xSpeed);
    }
}
