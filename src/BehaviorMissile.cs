/*
 * Moves a missile along a quadratic Bezier curve, then can hand it over to 2D physics.
 * SetupSpeedAndDuration stores the start, end and speed and assigns setDirectMotion last, and that
 * setter zeroes currentDuration, so Update restarts the curve from the new data. For a seeking
 * missile, Update ends the curve once it passes half the duration, and Fire then pushes the
 * Rigidbody2D along the missile's facing.
 */
using UnityEngine;

public class BehaviorMissile : MonoBehaviour
{
    [Header("Duration For Bezier")] public float duration = 1.1f;
    public TrailRenderer trailRender;
    public float speedMovement;
    [HideInInspector] public float currentDuration;

    [Tooltip("True - TOP, False - DOWN")]
    public bool zoneMissileTop = false;

    private Vector3 startPos = Vector3.zero;
    private Vector2 _directMotion;
    private Rigidbody2D rg2d;

    private bool isSeekTarget;
    private bool acceptRot = true;
    private Quaternion wantedRotationMissile;
    private Vector3 zoneMissileNonTarget;
    private Vector3 curvePoint = Vector3.zero;
    private Vector3 moveDelta = Vector3.zero;
    private Vector3 zeroVt = Vector3.zero;
    /// <summary>
    /// The backing field is a Vector2, so the z of any assigned value is dropped. Clearing the
    /// trail keeps the old path from joining the new one.
    /// </summary>
    public Vector3 setDirectMotion
    {
        get { return _directMotion; }
        set
        {
            _directMotion = value;
            currentDuration = 0;
            if (trailRender != null)
            {
                trailRender.Clear();
            }
        }
    }

    void Start()
    {
        rg2d = GetComponent<Rigidbody2D>();
    }


    private float t;
    private float u;
    private float uu;
    private Vector3 point;
    void Update()
    {
        if (currentDuration < duration)
        {
            // With duration 1.1 and 0.55 seconds elapsed, t is 0.5.
            t = currentDuration / duration;
            curvePoint = CalculateBezierPoint(t, startPos, zoneMissileNonTarget, setDirectMotion);
            moveDelta = curvePoint - transform.position;
            if (moveDelta != zeroVt)
            {
                // The zero check avoids a zero look vector when the missile has not moved this
                // frame.
                wantedRotationMissile = Quaternion.LookRotation(moveDelta * Time.deltaTime);
                transform.rotation = wantedRotationMissile;
            }
            transform.position = curvePoint;
            currentDuration += Time.deltaTime;
            if (isSeekTarget && currentDuration > duration / 2)
            {
                ResetMissile();
            }
        }
    }

    /// <summary>
    /// Computes (1-t)²·start + 2(1-t)t·control + t²·end. Update passes the direction as the control
    /// point and zoneMissileNonTarget as the end, so t=0.5 gives 0.25·start + 0.5·direction +
    /// 0.25·end.
    /// </summary>
    public Vector3 CalculateBezierPoint(float t, Vector3 startPosition, Vector3 endPosition, Vector3 controlPoint)
    {
        u = 1 - t;
        uu = u * u;

        point = uu * startPosition;
        point += 2 * u * t * controlPoint;
        point += t * t * endPosition;

        return point;
    }
    public void SetupSpeedAndDuration(float speedFire, float durationBezier, Vector3 pos, Vector3 dir, Vector3 endPosition)
    {
        zoneMissileNonTarget = endPosition;
        speedMovement = speedFire;
        duration = durationBezier;

        startPos = pos;
        setDirectMotion = dir;
    }
    public void AcceptSeekTarget()
    {
        isSeekTarget = true;
    }
    public void DeclineSeekTarget()
    {
        isSeekTarget = false;
    }
    public void ResetMissile()
    {
        currentDuration = duration;
        Fire();
    }
    public void Fire()
    {
        rg2d.velocity = Vector2.zero;
        rg2d.AddForce(transform.forward * speedMovement, ForceMode2D.Impulse);
    }
}
