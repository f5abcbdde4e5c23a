/*
 * Runs one reusable enemy wave. At Start it copies each mini-turn's spawn offsets into a backup
 * and counts them into totalEnemy. BeginTurn restores those offsets and spawns one enemy per tick
 * from the "EnemyPool" pool, working through the mini-turns in order, and sets each enemy up from
 * its mini-turn before InitEnemy. While it runs, the turn can follow a target transform, and
 * EndTurn force-removes any enemies still alive and raises both end events. BeginTurn reads
 * backupPos and totalEnemy, so it needs the snapshot coroutine to have finished.
 */
using DG.Tweening;
using MovementEffects;
using PathologicalGames;
using Sirenix.OdinInspector;
using ZenveZa;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FreeTurnDesign : TurnManager
{
    public Transform target;
    public bool followTarget;
    [ShowIf("followTarget", true)]
    public bool followTargetLerp = true;
    [ShowIf("followTarget", true)]
    public float followSpeed = 2;
    public MiniTurnExLevelInGame[] listMiniTurn;

    BackupStartPosition[] backupPos;
    Vector3 zero = Vector3.zero;
    public bool spawnInTarget;

    protected virtual void Start()
    {
        totalEnemy = 0;
        if (listMiniTurn.Length > 0)
        {
            // CancelWith ties the coroutine to this GameObject, so it stops if the object is
            // destroyed.
            Timing.RunCoroutine(_RunListMiniTurn().CancelWith(gameObject));
        }
        timeToBegin = 0;
    }

    protected IEnumerator<float> _RunListMiniTurn()
    {
        backupPos = new BackupStartPosition[listMiniTurn.Length];
        int c = listMiniTurn.Length;
        for (int i = 0; i < c; i++)
        {
            // A mini-turn with no offsets gets one at the origin, so it still spawns exactly one
            // enemy.
            if (listMiniTurn[i].startPosition.Count <= 0)
            {
                listMiniTurn[i].startPosition.Add(zero);
            }
            backupPos[i] = new BackupStartPosition()
            {
                sPosition = new List<Vector2>(listMiniTurn[i].startPosition)
            };
            // Counts the offsets, then empties the live list, leaving the backup as the only copy.
            // For example, mini-turns with 3 and 2 offsets give totalEnemy 5.
            totalEnemy += listMiniTurn[i].startPosition.Count;
            listMiniTurn[i].startPosition.Clear();
            yield return Timing.WaitForOneFrame;
        }
        enemyRemain = totalEnemy;
    }


    [Button(ButtonSizes.Small)]
    public void BeginFreeTurn()
    {
        BeginTurn();
    }

    protected override void BeginTurn()
    {
        if (isRunning)
        {
            Debug.LogError("FreeTurn: Turn " + name + " đang chạy rồi, gọi ít thôi");
            return;
        }
        // Only a warning: with no target, spawnInTarget spawns around this turn and followTarget
        // stays put.
        if (target == null)
        {
            Debug.LogWarning("FreeTurn: No targer");
        }

        int c = listMiniTurn.Length;
        for (int i = 0; i < c; i++)
        {
            // The spawn callback uses up the live lists with RemoveAt(0), so they are refilled
            // from the backups on every run; without this, a second run would find them empty.
            listMiniTurn[i].startPosition = new List<Vector2>(backupPos[i].sPosition);
        }
        // j is the index of the mini-turn now spawning, and the callback shares it across ticks.
        int j = 0;
        // Runs the callback totalEnemy times, timeToNextEnemy apart. Each call spawns at the first
        // remaining offset of mini-turn j, removes that offset, and moves j on when the list runs
        // out. For example, offsets counted 2 and 1 spawn from j=0, j=0, then j=1.
        this.DoActionEveryTime(timeToNextEnemy, totalEnemy, () =>
        {
            Transform tSpawned;
            if (spawnInTarget && target != null)
            {
                // Offsets are relative to the target when spawnInTarget is set and a target
                // exists, and to this turn otherwise. In both cases the spawned enemy is parented
                // under this turn.
                tSpawned = PoolManager.Pools["EnemyPool"].Spawn(listMiniTurn[j].enemyPrefab, target.position + (Vector3)listMiniTurn[j].startPosition[0], target.rotation, transform);

            }
            else
            {
                tSpawned = PoolManager.Pools["EnemyPool"].Spawn(listMiniTurn[j].enemyPrefab, transform.position + (Vector3)listMiniTurn[j].startPosition[0], transform.rotation, transform);
            }

            BaseEnemyAI baseAI = tSpawned.GetComponent<BaseEnemyAI>();
            
            BeforeBaseEnemyExecute(baseAI, j);

            InitEnemy(baseAI, listMiniTurn[j]);
            listMiniTurn[j].startPosition.RemoveAt(0);

            //Next enemy
            if (listMiniTurn[j].startPosition.Count <= 0)
            {
                j++;
            }
        }, true);
        base.BeginTurn();

        // Snaps to the target at the start so that Update's smoothing begins from there instead of
        // from the old position.
        if (followTarget && target != null)
        {
            transform.position = target.position;
        }
    }

    /// <summary>
    /// Copies mini-turn i's settings onto a pooled enemy before InitEnemy. The two reference fields
    /// are cleared first because a reused enemy can still carry values from an earlier spawn.
    /// </summary>
    protected void BeforeBaseEnemyExecute(BaseEnemyAI baseAI, int i)
    {
        baseAI.attrSetPath = null;
        baseAI.tweenGoTPointSeq = null;

        baseAI.maxHP = listMiniTurn[i].propertyFirst.HP;
        baseAI.M_SplineMove.speed = listMiniTurn[i].propertyFirst.speed;
        baseAI.M_SplineMove.easeType = listMiniTurn[i].propertyFirst.easeType;

        if (listMiniTurn[i].storeItem)
        {
            baseAI.CheckStoreItem();
        }

        if (listMiniTurn[i].TweenGoToPointEvent)
        {
            baseAI.loopGoToPoint = listMiniTurn[i].loopGoToPoint;
            baseAI.tweenGoPoint = listMiniTurn[i].tweenGoTPoint;
        }
        if (listMiniTurn[i].SetNewPathEvent)
        {
            baseAI.attrSetPath = listMiniTurn[i].attrSetPath;

            // For PathTurnES the new path is this turn's own path, using the first-phase ease
            // type.
            if (listMiniTurn[i].attrSetPath.setPathType == TypeSetPath.PathTurnES)
            {
                baseAI.attrSetPath.newPath = path;
                baseAI.attrSetPath.easyNew = listMiniTurn[i].propertyFirst.easeType;
            }
        }
    }

    protected virtual void Update()
    {
        if (isRunning && followTarget && target != null)
        {
            if (followTargetLerp)
            {
                // Each frame this moves the fraction followSpeed * deltaTime of the remaining gap.
                // For example, followSpeed 2 at 60 fps closes about 3.3% of the gap per frame.
                transform.position = Vector3.Lerp(transform.position, target.position, followSpeed * Time.deltaTime);
            }
            else
            {
                transform.position = target.position;
            }
        }
    }

    #region END TURN
    protected override void EndTurn()
    {
        // Checks isRunning and clears it first, so calling EndTurn again does nothing.
        if (isRunning)
        {
            isRunning = false;
            if (enemyRemain > 0)
            {
                foreach (BaseEnemy e in enemyList)
                {
                    // Only enemies that are still spawned in the pool and not yet removed are
                    // forced out.
                    if (PoolManager.Pools["EnemyPool"].IsSpawned(e.transform) && !e.isRemoved)
                    {
                        e.ForceRemove();
                    }
                }
            }
            eventEndTurn.Invoke();
            if (endTurnEvent != null) endTurnEvent.Invoke();
        }
    }
    #endregion

    [System.Serializable]
    public class BackupStartPosition
    {
        public List<Vector2> sPosition;
    }

    public UnityEvent eventEndTurn;
}
