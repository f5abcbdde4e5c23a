/*
 * Fires one pooled bullet from this transform, copies this rotation onto it and tells its
 * MissileHommingCtrl to pick a target.
 */
using UnityEngine;

public class CtrlMissile : UbhBaseShot
{

    void Start()
    {

    }

    public override void Shot()
    {
        UbhBullet bullet = GetBullet(transform.position, false);
        ShotBullet(bullet, 0f, 0f, false, null, 0f, false, 0f, 0f);
        if (bullet != null)
        {
            bullet.transform.rotation = transform.rotation;
            var homing = bullet.GetComponent<MissileHommingCtrl>();

            homing.FindTarget();
        }
    }
}
