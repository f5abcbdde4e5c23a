/*
 * Makes a wingman follow the object tagged "Player" and drive two groups of shot controllers. On
 * enable it finds the player and, half a second later, starts the level-one guns. Each frame it
 * eases toward the player's position. On disable it stops both gun groups, resets its position to
 * the origin and drops the target.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using MovementEffects;

public class WingMan : MonoBehaviour
{
    public List<UbhShotCtrl> gunLevelOne;
    public List<UbhShotCtrl> gunLevelTwo;

    private GameObject target;
    private Transform posTarget;

    public float speed;

    /// <summary>
    /// A flag of 0 stops every controller in the list, and any other value starts them.
    /// </summary>
    public void ExeGunLevelOne(int flag)
    {
        foreach (var item in gunLevelOne)
        {
            if(flag.Equals(0))
            {
                item.StopShotRoutine();
            }
            else
            {
                item.StartShotRoutine();
            }
            
        }
    }

    public void ExeGunLevelTwo(int flag)
    {
        foreach (var item in gunLevelTwo)
        {
            if(flag.Equals(0))
            {
                item.StopShotRoutine();
            }
            else
            {
                item.StartShotRoutine();
            }
        }
    }

    private void OnEnable() 
    {
        target = GameObject.FindGameObjectWithTag("Player");

        if(target != null)
        {
            posTarget = target.GetComponent<Transform>();
            // If no player is found, neither the follow nor the delayed gun start happens.
            Timing.RunCoroutine(_RunWingActiveDelay().CancelWith(this.gameObject));
        }
    }

    private void Update() 
    {
        if(target != null)
        {
            var position = transform.position;
            if (position != posTarget.position)
            {
                // Each frame the wingman closes the fraction deltaTime*speed of the remaining gap,
                // so speed 5 at 60 fps moves it about 8% closer and it slows as it arrives.
                position = Vector3.Lerp(position, posTarget.position, Time.deltaTime * speed);
                transform.position = position;
            }
        }
    }

    private void OnDisable() 
    {
        ExeGunLevelOne(0);
        ExeGunLevelTwo(0);
        // The reset happens on disable, so a re-enabled wingman starts its approach from the
        // origin.
        transform.position = Vector3.zero;
        target = null;
    }

    private IEnumerator<float> _RunWingActiveDelay()
    {
        yield return Timing.WaitForSeconds(0.5f);
        ExeGunLevelOne(1);
    }
}
