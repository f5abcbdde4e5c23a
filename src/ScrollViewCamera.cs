/*
 * Moves this object along the straight line from minPosition to maxPosition as the scrollbar value
 * changes; for example, a value of 0.5 places it at the midpoint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollViewCamera : MonoBehaviour
{
    public Scrollbar scrollbar;
    public Vector3 minPosition, maxPosition;

    void Awake()
    {
        // Without an assigned scrollbar no listener is added, and the object never moves.
        if (scrollbar != null)
        {
            scrollbar.onValueChanged.AddListener(OnScroll);
        }
    }

    private void OnScroll(float value)
    {
        transform.position = Vector3.Lerp(minPosition, maxPosition, value);
    }
}
