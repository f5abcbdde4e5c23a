/*
 * Auto-scrolls a UI Scrollbar from 1 toward 0 each frame, pausing while the left mouse button is
 * held.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoSrollCredit : MonoBehaviour
{
    public Scrollbar scroll;
    public bool drag;

    private void OnEnable()
    {
        drag = false;
        scroll.value = 1f;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
            drag = true;
        else if (Input.GetMouseButtonUp(0))
            drag = false;

    }

    private void LateUpdate()
    {
        if (gameObject.activeInHierarchy && !drag && scroll.value != 0)
        {
            // At 0.075 per second, a full pass from 1 to 0 takes about 13.3 seconds.
            scroll.value -= Time.deltaTime * 0.075f;
        }
    }
}
