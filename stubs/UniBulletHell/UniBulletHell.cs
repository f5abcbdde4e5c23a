// Stand-in for UniBulletHell: shot controllers, shots and bullets that fly on the frames.
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class UbhSingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour {
    static T _instance;

    static UbhSingletonMonoBehavior () { Engine.OnReset += () => _instance = null; }

    public static T instance {
        get { return Engine.FindOrMake(ref _instance); }
    }
}

// Bullets are copies kept in the "PoolBullet" pool.
public class UbhObjectPool : UbhSingletonMonoBehavior<UbhObjectPool> {
    public UbhBullet GetBullet (GameObject prefab, Vector3 position) {
        Transform t = PoolManager.Pools["PoolBullet"].Spawn(prefab, position, Quaternion.identity);
        UbhBullet b = t.GetComponent<UbhBullet>();
        return b != null ? b : t.gameObject.AddComponent<UbhBullet>();
    }

    public void ReleaseBullet (UbhBullet bullet, bool destroy = false) {
        bullet.m_shooting = false;
        SpawnPool pool = PoolManager.Pools["PoolBullet"];
        if (destroy) Destroy(bullet.gameObject);
        else if (pool.IsSpawned(bullet.transform)) pool.Despawn(bullet.transform);
    }
}

// Flies along its up axis at m_speed units/second; angle 0 is straight up, 180 straight down.
public class UbhBullet : MonoBehaviour {
    public float m_speed;
    public bool m_homing;
    public Transform m_homingTarget;
    public float m_homingAngleSpeed;
    internal bool m_shooting;

    public void Shot (float speed, float angle, bool homing, Transform homingTarget, float homingAngleSpeed) {
        m_speed = speed;
        m_homing = homing;
        m_homingTarget = homingTarget;
        m_homingAngleSpeed = homingAngleSpeed;
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
        m_shooting = true;
    }

    void Update () {
        if (!m_shooting) return;
        float dt = Time.deltaTime;
        if (m_homing && m_homingTarget != null) {
            Vector3 d = m_homingTarget.position - transform.position;
            float z = transform.eulerAngles.z;
            float turn = Mathf.Repeat(Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - 90f - z + 180f, 360f) - 180f;
            float step = m_homingAngleSpeed * dt;
            transform.rotation = Quaternion.Euler(0f, 0f, z + Mathf.Clamp(turn, -step, step));
        }
        transform.position += transform.up * (m_speed * dt);
    }
}

public abstract class UbhBaseShot : MonoBehaviour {
    public GameObject m_bulletPrefab;
    public int m_bulletNum = 10;
    public float m_bulletSpeed = 2f;

    public abstract void Shot ();

    protected UbhBullet GetBullet (Vector3 position, bool forceInstantiate = false) {
        if (m_bulletPrefab == null) return null;
        // forceInstantiate is ignored here, so every bullet comes from the pool. UniBulletHell
        // makes a new copy instead when it is true.
        return UbhSingletonMonoBehavior<UbhObjectPool>.instance.GetBullet(m_bulletPrefab, position);
    }

    // Wave movement is not simulated.
    protected void ShotBullet (UbhBullet bullet, float speed, float angle, bool homing = false, Transform homingTarget = null,
        float homingAngleSpeed = 0f, bool wave = false, float waveSpeed = 0f, float waveRangeSize = 0f) {
        if (bullet != null) bullet.Shot(speed, angle, homing, homingTarget, homingAngleSpeed);
    }
}

// m_bulletNum bullets in lines of m_wayNum, spread m_betweenAngle apart around m_centerAngle.
public class UbhNwayShot : UbhBaseShot {
    public int m_wayNum = 5;
    public float m_centerAngle = 180f;
    public float m_betweenAngle = 10f;
    public float m_nextLineDelay = 0.1f;

    public override void Shot () { StartCoroutine(ShotRoutine()); }

    IEnumerator ShotRoutine () {
        for (int i = 0, way = 0; i < m_bulletNum; i++, way++) {
            if (way >= m_wayNum) {
                way = 0;
                if (m_nextLineDelay > 0f) yield return new WaitForSeconds(m_nextLineDelay);
            }
            UbhBullet b = GetBullet(transform.position);
            if (b == null) yield break;
            ShotBullet(b, m_bulletSpeed, m_centerAngle + (way - (m_wayNum - 1) / 2f) * m_betweenAngle);
        }
    }
}

public class UbhShotCtrl : MonoBehaviour {
    [System.Serializable]
    public class ShotInfo {
        public UbhBaseShot m_shotObj;
        public float m_afterDelay;
    }

    public List<ShotInfo> m_shotList = new List<ShotInfo>();
    Coroutine routine;

    public void StartShotRoutine () {
        StopShotRoutine();
        routine = StartCoroutine(ShotRoutine());
    }

    public void StopShotRoutine () {
        if (routine != null) StopCoroutine(routine);
        routine = null;
    }

    IEnumerator ShotRoutine () {
        do {
            for (int i = 0; i < m_shotList.Count; i++) {
                if (m_shotList[i].m_shotObj != null) m_shotList[i].m_shotObj.Shot();
                float d = m_shotList[i].m_afterDelay;
                yield return d > 0f ? new WaitForSeconds(d) : null;
            }
        } while (m_shotList.Count > 0);
        routine = null;
    }
}
