/*
 * Drives an enemy that moves either through a chain of DOTween moves or along a pooled spline
 * path, fires its UbhShotCtrl emitters at set moments, and handles death effects, drops and a
 * health bar. SetGoToPoint starts a coroutine that tweens the enemy through tweenGoPoint one point
 * at a time, and a point flagged SwitchSNP hands motion over to SetNewPath. SetNewPath spawns a
 * path from PathPool and, after a delay, hooks shooting, pausing and speed changes onto its
 * waypoint events. Die acts only on an enemy spawned from EnemyPool: it plays effects and drops
 * loot for player kills, stops motion and shooting, and updates a kill-streak counter. OnSpawned
 * and Restart reset the per-life drop marker and the health bar.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DarkTonic.MasterAudio;
using DG.Tweening;
using MoreMountains.Tools;
using MovementEffects;
using PathologicalGames;
using Sirenix.OdinInspector;
using ZenveZa;
using SWS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseEnemyAI : BaseEnemy
{
    /// <summary>
    /// Waypoints walked in order by ProcessGoToPoint; hidden in the Inspector, so other code has to
    /// fill them in.
    /// </summary>
    [HideInInspector]
    public DataTweenGoToPoint[] tweenGoPoint;
    /// <summary>
    /// Extra passes over tweenGoPoint: 0 walks the list once, 2 walks it three times, and any
    /// negative value repeats it for as long as the object stays active.
    /// </summary>
    [HideInInspector]
    public int loopGoToPoint;
    /// <summary>
    /// Settings for the spline path that SetNewPath spawns, and the waypoint actions attached to
    /// it.
    /// </summary>
    [HideInInspector]
    public AttrSetPath attrSetPath;// in action cols path

    /// <summary>
    /// Holds only the sequence for the current waypoint; each step replaces it, and Die and
    /// OnDestroy kill whichever one is live.
    /// </summary>
    public Sequence tweenGoTPointSeq;
    /// <summary>
    /// Bullet emitters that the shooting methods start and stop together.
    /// </summary>
    public List<UbhShotCtrl> ubhShotCtrl;

    /// <summary>
    /// Scratch values written by the look-ahead update callback; axis is world Z, so rotation stays
    /// in the 2D plane.
    /// </summary>
    private Vector2 lookDirection;
    private float rot_z;
    private Vector3 axis = Vector3.forward;
    /// <summary>
    /// When both shake flags are set, a player kill plays only the normal shake.
    /// </summary>
    [BoxGroup("CAMERA SHAKE", true, true, 0)]
    public bool shakeItCameraNormal;
    [BoxGroup("CAMERA SHAKE", true, false, 0)]
    public bool shakeItCameraBoss;

    #region Spawn item when enemy die

    /// <summary>
    /// One guaranteed drop entry: number copies of a gem item, spawned on a player kill.
    /// </summary>
    [Serializable]
    public class ListItemRequire
    {
        /// <summary>
        /// Each value's name is also used as the ItemPool prefab name, so renaming a value breaks
        /// its drop.
        /// </summary>
        public enum TypeGemRequire
        {
            ItemGems2 = 0,
            ItemGems3 = 1,
        }
        [Range(1, 5)]
        public int number;
        public TypeGemRequire gemRequire;
    }
    /// <summary>
    /// Walked by PoolItemWhileDie, which skips null entries.
    /// </summary>
    public List<ListItemRequire> itemRequire;

    /// <summary>
    /// Seconds between LevelManager.lastTimeEnemyDie and this death, read by
    /// SetupRewardTimeEnemyDie.
    /// </summary>
    private float timeRewardEnemy;
    #endregion


    #region HearthBar Hud
    /// <summary>
    /// Optional; every health-bar method checks it for null.
    /// </summary>
    [SerializeField]
    [BoxGroup("HEARTH BAR HUD", true, true, 0)]
    private HearthBarEnemy hearthBarObject;
    /// <summary>
    /// Whether Restart leaves the bar visible.
    /// </summary>
    [SerializeField]
    [BoxGroup("HEARTH BAR HUD")]
    private bool showHearthBar;
    /// <summary>
    /// When set, each hit shows the bar for only 0.1 seconds.
    /// </summary>
    [SerializeField]
    [BoxGroup("HEARTH BAR HUD")]
    private bool fadedHearthBar;
    #endregion

    /// <summary>
    /// Set by CheckStoreItem to grant one extra random drop on the next player kill; OnSpawned and
    /// that drop clear it.
    /// </summary>
    private bool storeItem;

    /// <summary>
    /// Sound name passed to MasterAudio.PlaySound on a player kill.
    /// </summary>
    [SerializeField]
    private string soundEnemyDie = "No_enemy";
    /// <summary>
    /// Marker shown while storeItem is set.
    /// </summary>
    [SerializeField]
    private GameObject itemFocus;

    /// <summary>
    /// Stops every source of motion and shooting so that no tween, spline event or emitter keeps
    /// running on a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        tweenGoTPointSeq.Kill();
        M_SplineMove.events.Clear();
        M_SplineMove.Stop();

        StopShotingGun();
    }

    /// <summary>
    /// Switches the enemy from spline motion to tweened waypoints. The spline is stopped and its
    /// events cleared first so it does not move the transform while the tweens do, and any
    /// previously spawned path goes back to PathPool.
    /// </summary>
    public void SetGoToPoint()
    {
        M_SplineMove.events.Clear();
        M_SplineMove.Stop();

        if (PoolManager.Pools["PathPool"].IsSpawned(newPathTransform))
        {
            PoolManager.Pools["PathPool"].Despawn(newPathTransform);
        }

        StartCoroutine(ProcessGoToPoint());
    }

    /// <summary>
    /// Each waypoint gets its own sequence, and the coroutine waits for that sequence to finish
    /// before building the next, so points play strictly one after another. Deactivating the object
    /// ends the walk at the next check.
    /// </summary>
    private IEnumerator ProcessGoToPoint()
    {
        if (loopGoToPoint >= 0)
        {
            // i runs from 0 to loopGoToPoint inclusive, giving loopGoToPoint + 1 passes.
            for (int i = 0; i <= loopGoToPoint; i++)
            {
                if (gameObject.activeInHierarchy)
                {
                    var count = tweenGoPoint.Length;
                    for (int j = 0; j < count; j++)
                    {
                        if (gameObject.activeInHierarchy)
                        {
                            tweenGoTPointSeq = DOTween.Sequence();
                            DataTweenGoToPoint t = tweenGoPoint[j];
                            // durationNDelay packs the move duration in x and the start delay in
                            // y, so (1.5, 0.2) waits 0.2 s and then moves for 1.5 s. isRelative
                            // makes position an offset from the current position.
                            TweenParams tParam = new TweenParams().SetDelay(t.durationNDelay.y).SetEase(t.easeType).SetRelative(t.isRelative).SetLoops(t.numberLoop, t.loopType);
                            tweenGoTPointSeq.Append(transform.DOMove(t.position, t.durationNDelay.x).SetAs(tParam));

                            //--Look around
                            tweenGoTPointSeq.OnUpdate(() => {
                                // Turns toward the target only while it is farther than 2 *
                                // speedLook units away, which stops the spin near the end point.
                                // speedLook is also the Slerp fraction per update: 0.1 turns a
                                // tenth of the remaining angle each frame and stops turning within
                                // 0.2 units.
                                if (t.lookAhead)
                                {
                                    float distanceLookAhead = Vector2.Distance(transform.position, t.position);
                                    float check = 2 * t.speedLook;

                                    if (distanceLookAhead > check)
                                    {
                                        lookDirection = (t.position - (Vector2)transform.position).normalized;
                                        // Atan2 gives the direction's angle from the +X axis, so
                                        // the sprite's +X side is turned to face the target.
                                        rot_z = (Mathf.Atan2(lookDirection.y, lookDirection.x)) * Mathf.Rad2Deg;
                                        Quaternion target = Quaternion.AngleAxis(rot_z, axis);
                                        transform.rotation = Quaternion.Slerp(transform.rotation, target, t.speedLook);
                                    }
                                }
                            });
                            // typeTimeShot is a flag set, so one waypoint can both start shooting
                            // and switch to a spline path.
                            tweenGoTPointSeq.OnComplete((() => {
                                //--Shot
                                if ((t.typeTimeShot & DataTweenGoToPoint.TypeShot.ShotODone) == DataTweenGoToPoint.TypeShot.ShotODone && t.delayShot >= 0)
                                {
                                    // A negative delayShot turns off the shot for this waypoint.
                                    Timing.RunCoroutine(_CShottingGunWithDelay(t.delayShot).CancelWith(gameObject));
                                }

                                //--New path when done
                                if ((t.typeTimeShot & DataTweenGoToPoint.TypeShot.SwitchSNP) == DataTweenGoToPoint.TypeShot.SwitchSNP)
                                {
                                    // Ends this sequence and hands motion to the spline path
                                    // described by attrSetPath.
                                    tweenGoTPointSeq.Kill();
                                    SetNewPath();
                                }

                            }));
                            yield return tweenGoTPointSeq.WaitForCompletion();
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
        }
        else if (loopGoToPoint < 0)
        {
            // Runs the same per-waypoint steps as the counted branch, repeating until the object
            // becomes inactive.
            while (true)
            {
                if (gameObject.activeInHierarchy)
                {
                    var count = tweenGoPoint.Length;
                    for (int j = 0; j < count; j++)
                    {
                        if (gameObject.activeInHierarchy)
                        {
                            tweenGoTPointSeq = DOTween.Sequence();
                            DataTweenGoToPoint t = tweenGoPoint[j];

                            TweenParams tParam = new TweenParams().SetDelay(t.durationNDelay.y).SetEase(t.easeType).SetRelative(t.isRelative).SetLoops(t.numberLoop, t.loopType);
                            tweenGoTPointSeq.Append(transform.DOMove(t.position, t.durationNDelay.x).SetAs(tParam));
                            tweenGoTPointSeq.OnUpdate(() => {
                                if (t.lookAhead)
                                {
                                    float distanceLookAhead = Vector2.Distance(transform.position, t.position);
                                    float check = 2 * t.speedLook;

                                    if (distanceLookAhead > check)
                                    {
                                        lookDirection = (t.position - (Vector2)transform.position).normalized;
                                        rot_z = (Mathf.Atan2(lookDirection.y, lookDirection.x)) * Mathf.Rad2Deg;
                                        Quaternion target = Quaternion.AngleAxis(rot_z, axis);
                                        transform.rotation = Quaternion.Slerp(transform.rotation, target, t.speedLook);
                                    }
                                }
                            });
                            tweenGoTPointSeq.OnComplete((() => {
                                //--Shot
                                if ((t.typeTimeShot & DataTweenGoToPoint.TypeShot.ShotODone) == DataTweenGoToPoint.TypeShot.ShotODone && t.delayShot >= 0)
                                {
                                    Timing.RunCoroutine(_CShottingGunWithDelay(t.delayShot).CancelWith(gameObject));
                                }

                                //--New path when done
                                if ((t.typeTimeShot & DataTweenGoToPoint.TypeShot.SwitchSNP) == DataTweenGoToPoint.TypeShot.SwitchSNP)
                                {
                                    tweenGoTPointSeq.Kill();
                                    SetNewPath();
                                }

                            }));
                            yield return tweenGoTPointSeq.WaitForCompletion();
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }

        }
    }

    /// <summary>
    /// Does the same cleanup as SetGoToPoint before spawning a new path, so the enemy owns only one
    /// pooled path at a time.
    /// </summary>
    public void SetNewPath()
    {
        M_SplineMove.events.Clear();
        M_SplineMove.Stop();

        if (PoolManager.Pools["PathPool"].IsSpawned(newPathTransform))
        {
            PoolManager.Pools["PathPool"].Despawn(newPathTransform);
        }
        ProcessNewPath(attrSetPath.delaySetPath);
    }

    /// <summary>
    /// t is the delay before waypoint actions are attached; a negative t spawns the path with no
    /// actions.
    /// </summary>
    private void ProcessNewPath(float t)
    {
        // Only these two path types override the spline's ease type; other types keep the current
        // one.
        if (attrSetPath.setPathType == TypeSetPath.AddNewDefault || attrSetPath.setPathType == TypeSetPath.NewPathES)
        {
            M_SplineMove.easeType = attrSetPath.easyNew;
        }

        // The prefab is looked up by the asset name of attrSetPath.newPath, which must match a
        // prefab registered in PathPool. The path keeps the prefab's rotation but takes the
        // enemy's current position, so it starts where the enemy stands.
        Transform pathPrefab = PoolManager.Pools["PathPool"].prefabs[attrSetPath.newPath.name];
        newPathTransform = PoolManager.Pools["PathPool"].Spawn(attrSetPath.newPath.transform, this.transform.position, pathPrefab.rotation);
        var bP = newPathTransform.GetComponent<BezierPathManager>();
        // Bezier paths have their points computed before use; any other path is treated as a plain
        // PathManager.
        if (bP != null)
        {
            bP.CalculatePath();
            M_SplineMove.SetPath(bP);
        }
        else
        {
            PathManager pM = newPathTransform.GetComponent<PathManager>();
            M_SplineMove.SetPath(pM);
        }

        if (t >= 0)
        {
            Timing.RunCoroutine(_AddActionsNewPath(t).CancelWith(gameObject));
        }

    }

    /// <summary>
    /// Registers one listener per DataActionSetPath on the spline event at that entry's waypoint
    /// index, so data.point must be a valid waypoint of the new path.
    /// </summary>
    private IEnumerator<float> _AddActionsNewPath(float t)
    {
        yield return Timing.WaitForSeconds(t);

        #region new ActionPath
        if (attrSetPath.dataAction.Length > 0)
        {
            for (int i = 0; i < attrSetPath.dataAction.Length; i++)
            {
                DataActionSetPath data = attrSetPath.dataAction[i];
                M_SplineMove.events[data.point].AddListener(() => {
                    //--SpeedChange
                    if ((data.actionSetPath & ActionSetPath.SpeedChange) == ActionSetPath.SpeedChange && data.dataSpeed.y >= 0)
                    {
                        Timing.RunCoroutine(_ChangeSpeedSpline(data.dataSpeed.y, data.dataSpeed.x).CancelWith(gameObject));
                    }
                    //--Pause
                    if ((data.actionSetPath & ActionSetPath.PauseMove) == ActionSetPath.PauseMove)
                    {
                        // delayPauseMove.x is the pause length and delayPauseMove.y the delay
                        // before shooting starts; a negative y skips the shot.
                        M_SplineMove.Pause(data.delayPauseMove.x);
                    }
                    //--Shot
                    if ((data.actionSetPath & ActionSetPath.Shotting) == ActionSetPath.Shotting && data.delayPauseMove.y >= 0)
                    {
                        Timing.RunCoroutine(_CShottingGunWithDelay(data.delayPauseMove.y).CancelWith(gameObject));
                    }
                });
            }
        }
        #endregion
    }

    /// <summary>
    /// Only writes a log line.
    /// </summary>
    public void SpawnItem()
    {
        Debug.Log("Call action Insp");
    }


    /// <summary>
    /// Spawns one random pickup at the enemy's position; a result outside 0 to 3 spawns nothing.
    /// </summary>
    private void ForceSpawnItem()
    {
        int itemKind = DataEntitySys.Instance.GetRandomItemXS();
        //--0: exp, 1:gem, 2:shield, 3:skill
        switch (itemKind)
        {
            case 0:
                {
                    PoolManager.Pools["ItemPool"].Spawn("Item_LevelUp1", transform.position, Quaternion.identity);
                    break;
                }
            case 1:
                {
                    PoolManager.Pools["ItemPool"].Spawn("Item_Gems1", transform.position, Quaternion.identity);
                    break;
                }
            case 2:
                {
                    PoolManager.Pools["ItemPool"].Spawn("Item_Shield1", transform.position, Quaternion.identity);
                    break;
                }
            case 3:
                {
                    PoolManager.Pools["ItemPool"].Spawn("Item_Skill1", transform.position, Quaternion.identity);
                    break;
                }
        }
    }

    #region FirstINI

    /// <summary>
    /// properties comes from BaseEnemy; index 0 is used here as the shooting delay in seconds.
    /// </summary>
    public void StartShottingGunWithDelay()
    {
        Timing.RunCoroutine(_CShottingGunWithDelay(properties[0]).CancelWith(gameObject));
    }

    /// <summary>
    /// Calls StartShottingNoDelay after time seconds.
    /// </summary>
    public void StartShootingWithDelay(float time)
    {
        this.Delay(time, () => { StartShottingNoDelay(); });
    }
    public void StartShottingNoDelay()
    {
        foreach (UbhShotCtrl shootCtrl in ubhShotCtrl)
        {
            shootCtrl.StartShotRoutine();
        }
    }
    /// <summary>
    /// Unlike the start methods, this one accepts a null list, so OnDestroy can call it on an enemy
    /// with no emitters set.
    /// </summary>
    public void StopShotingGun()
    {
        if (ubhShotCtrl != null)
        {
            foreach (UbhShotCtrl shootCtrl in ubhShotCtrl)
            {
                shootCtrl.StopShotRoutine();
            }
        }
    }

    /// <summary>
    /// Passes index 1 of properties to the spline as the pause length.
    /// </summary>
    public void StopPathAfterDelay()
    {
        M_SplineMove.Pause(properties[1]);
    }
    #endregion

    /// <summary>
    /// Waits t seconds, then sets the spline speed.
    /// </summary>
    private IEnumerator<float> _ChangeSpeedSpline(float t, float speed)
    {
        yield return Timing.WaitForSeconds(t);
        M_SplineMove.ChangeSpeed(speed);
    }

    private IEnumerator<float> _CShottingGunWithDelay(float t)
    {
        yield return Timing.WaitForSeconds(t);
        foreach (UbhShotCtrl shootCtrl in ubhShotCtrl)
        {
            shootCtrl.StartShotRoutine();
        }
    }


    /// <summary>
    /// Calls for an enemy that is not currently spawned from EnemyPool do nothing. Only a player
    /// kill plays the death effects and drops items; every kill stops the tween walk and the
    /// emitters.
    /// </summary>
    public override void Die(EnemyKilledBy type = EnemyKilledBy.Player)
    {
        if (PoolManager.Pools["EnemyPool"].IsSpawned(transform))
        {
            if (type == EnemyKilledBy.Player)
            {
                SubcriberEventDead();
            }
            tweenGoTPointSeq.Kill();
            // -1 ends a counted ProcessGoToPoint loop the next time its condition is checked.
            loopGoToPoint = -1;
            StopShotingGun();

            // Measured before base.Die runs and read after it.
            timeRewardEnemy = Time.time - LevelManager.lastTimeEnemyDie;
            base.Die(type);
            SetupRewardTimeEnemyDie(type);
        }
    }

    /// <summary>
    /// Called by PoolManager on reuse; clears a marker left from the previous life.
    /// </summary>
    private void OnSpawned()
    {
        storeItem = false;
        if (itemFocus != null && itemFocus.activeInHierarchy)
        {
            itemFocus.SetActive(false);
        }
    }
    /// <summary>
    /// Shared by all enemies; while it is false, OnTakeDamage ignores every hit.
    /// </summary>
    public static bool enemyTakeDamage = true;
    /// <summary>
    /// Runs only for player kills, called from Die.
    /// </summary>
    private void SubcriberEventDead()
    {
        //Audio 
        MasterAudio.PlaySound(soundEnemyDie);

        if (shakeItCameraNormal)
        {
            ProCamera2DShake.Instance.Shake("ShakeHit");
        }
        else if (shakeItCameraBoss)
        {
            ProCamera2DShake.Instance.Shake("ShakeBossDie");
        }


        #region pool item
        //--Force pool items no matter what
        PoolItemWhileDie();

        // The extra random drop is used up here, so a marked enemy grants it once.
        if (storeItem)
        {
            storeItem = false;
            ForceSpawnItem();
        }
        #endregion

    }


    /// <summary>
    /// Kill-streak counter: a player kill less than 3 seconds after the previous death adds one,
    /// and a slower kill restarts the counter at 1. A counter of 2 becomes 3 after a 1.5 s gap and
    /// 1 after a 4 s gap; other killers leave it unchanged.
    /// </summary>
    private void SetupRewardTimeEnemyDie(EnemyKilledBy killedBy)//Progress Map
    {
        if (killedBy.Equals(EnemyKilledBy.Player))
        {
            if (timeRewardEnemy < 3f)
            {
                PlayerAttribute.ValueEnemyProgressTimer++;
            }
            else
            {
                PlayerAttribute.ValueEnemyProgressTimer = 0;
                PlayerAttribute.ValueEnemyProgressTimer++;
            }
        }
    }

    /// <summary>
    /// Spawns number copies of each entry, so {3, ItemGems2} spawns three "ItemGems2" items from
    /// ItemPool at the enemy's position.
    /// </summary>
    private void PoolItemWhileDie()
    {
        foreach (var require in itemRequire)
        {
            if (require != null)
            {
                string poolName = require.gemRequire.ToString();
                int numberItem = require.number;
                while (numberItem > 0)
                {
                    numberItem--;
                    PoolManager.Pools["ItemPool"].Spawn(poolName, transform.position, Quaternion.identity);
                }
            }
        }

    }

    /// <summary>
    /// Resets the health bar before BaseEnemy restarts.
    /// </summary>
    public override void Restart()
    {
        ShowHearthBar();
        base.Restart();
    }


    /// <summary>
    /// A DeadZone kill skips the sound, shake, drops and kill-streak update.
    /// </summary>
    public void GoDie()
    {
        Die(EnemyKilledBy.DeadZone);
    }

    public override void ForceRemove()
    {
        base.ForceRemove();
    }

    /// <summary>
    /// The bar is updated after base.OnTakeDamage, so it shows the HP left after this hit.
    /// </summary>
    public override void OnTakeDamage(int power)
    {
        if (enemyTakeDamage)
        {
            base.OnTakeDamage(power);

            //--Hearth Bar
            if (hearthBarObject != null)
            {
                // A faded bar flashes for 0.1 s through a LeanTween delayed call; otherwise the
                // bar stays visible after the first hit.
                if (fadedHearthBar)
                {
                    hearthBarObject.gameObject.SetActive(true);
                    hearthBarObject.SetValue(currentHP, maxHP);
                    //--In 0.1 disappear
                    LeanTween.delayedCall(0.1f, () =>
                    {
                        hearthBarObject.gameObject.SetActive(false);
                    });
                }
                else
                {
                    hearthBarObject.gameObject.SetActive(true);
                    hearthBarObject.SetValue(currentHP, maxHP);
                }
            }
        }

    }

    /// <summary>
    /// Passes 0 of 1 to the bar, then shows or hides it according to showHearthBar.
    /// </summary>
    public void ShowHearthBar()
    {
        if (hearthBarObject != null)
        {
            hearthBarObject.SetValue(0, 1);

            if (showHearthBar)
            {
                hearthBarObject.gameObject.SetActive(true);
            }
            else
            {
                hearthBarObject.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Virtual hook that marks the enemy for an extra random drop and shows itemFocus until that
    /// drop is taken or the enemy is respawned.
    /// </summary>
    public virtual void CheckStoreItem()
    {
        storeItem = true;
        if (itemFocus != null)
        {
            itemFocus.SetActive(true);
        }
    }
}
