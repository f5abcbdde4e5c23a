/*
 * DoSlowmotion drops timeScale to slowdownFactor, and Update then raises it by 1/slowdownLength
 * per unscaled second, clamped to 1. With the defaults, 0.05 climbs back to 1 in about 1.9 s.
 */
using MoreMountains.Tools;
using UnityEngine;

public class TimeManager : PersistentSingleton<TimeManager>
{
    bool runningSlowDown = false;

    public float slowdownFactor = 0.05f;
    public float slowdownLength = 2f;

    void Update()
    {
        if (runningSlowDown)
        {
            Time.timeScale += (1f / slowdownLength) * Time.unscaledDeltaTime;
            Time.timeScale = Mathf.Clamp(Time.timeScale, 0f, 1f);
        }
    }

    [Sirenix.OdinInspector.Button]
    public void DoSlowmotion()
    {
        runningSlowDown = true;
        Time.timeScale = slowdownFactor;
    }

    public void StopSlowMotion()
    {
        runningSlowDown = false;
        Time.timeScale = 1f;
    }
}
