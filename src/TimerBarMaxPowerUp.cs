/*
 * Publishes the first instance through a static field, shows its timer bar empty at wake, and
 * clears that field on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerBarMaxPowerUp : MonoBehaviour
{
    public static TimerBarMaxPowerUp instance;
    public Image barTimer;

    private void Awake()
    {
        if (instance == null)
        {
            instance = GetComponent<TimerBarMaxPowerUp>();
        }

        barTimer.gameObject.SetActive(true);
        barTimer.fillAmount = 0f;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
