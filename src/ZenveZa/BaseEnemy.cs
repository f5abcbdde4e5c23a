/*
 * Runs one pooled enemy that follows a spline path and fires named actions. Restart resets health,
 * registers the enemy with LevelManager's static lists and clears every listener, so it must come
 * before SetPathAndAction, which spawns a pooled path copy and hooks actions onto waypoint, death,
 * removal or delay triggers. Damage reaching zero calls Die, which settles counters and score and
 * returns both the path copy and the enemy to their pools.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using RSUtils;
using Sirenix.OdinInspector;
using ZenveZa;
using SWS;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

namespace ZenveZa
{
    [RequireComponent(typeof(splineMove))]
    public abstract class BaseEnemy : MonoBehaviour
    {
        /// <summary>
        /// Key under which LevelManager counts this enemy's spawns and kills.
        /// </summary>
        public string ID;

        [Tooltip("Điểm số của enemy")]
        public int score;

        public int maxHP;

        [DisplayAsString] public int currentHP;

        /// <summary>
        /// Offset used by the listType[4] and listType[5] triggers in SetAction.
        /// </summary>
        [DisplayAsString] public int index;
        public GameObject dieExplosion;

        [HideInInspector]
        public UnityEvent deadEvent = new UnityEvent();

        [HideInInspector]
        public UnityEvent forceRemoveEvent = new UnityEvent();
        public List<EnemyAction> m_Action = new List<EnemyAction>();

        [HideInInspector] public bool isRemoved;
        private splineMove splineMoveCache;

        [HideInInspector]
        public float[] properties;

        /// <summary>
        /// Pooled path copy made by SetPath, kept so Die can despawn it.
        /// </summary>
        protected Transform newPathTransform;
        #region API FOR TURN
        /// <summary>
        /// Names come back in m_Action order; GetActionByName returns the first entry whose name
        /// matches, or null when none does.
        /// </summary>
        public string[] GetListActionName()
        {
            string[] names = new string[m_Action.Count];
            for (int i = 0; i < m_Action.Count; i++)
            {
                names[i] = m_Action[i].displayName;
            }

            return names;
        }

        public UnityEvent GetActionByName(string name)
        {
            foreach (EnemyAction action in m_Action)
            {
                if (action.displayName == name)
                {
                    return action.action;
                }
            }

            return null;
        }

        /// <summary>
        /// A null path keeps the current container, so waypoint actions attach to it;
        /// pointAndAction itself must not be null.
        /// </summary>
        public virtual void SetPathAndAction(PathManager path, PointAndAction[] pointAndAction,
            int framePauseAfterSetPath = 0)
        {
            if (path != null)
            {
                SetPath(path, framePauseAfterSetPath);
            }

            foreach (PointAndAction temp in pointAndAction)
            {
                SetAction(temp.type, temp.x, temp.actionName);
            }
        }

        //type: timeline, trigger, dead
        public virtual void SetAction(string type, int x, string actionName)
        {
            var action = GetActionByName(actionName);
            if (action == null)
            {
                Debug.LogError("Không thấy action với tên: " + actionName);
                return;
            }

            // Computed for every type, so a path container must already be set even for
            // non-waypoint triggers.
            int lastPathIndex = M_SplineMove.pathContainer.GetWaypointCount() - 1;
            // Clamps x into the waypoint range: with last index 10, x = 12 hooks waypoint 10 and x
            // = -3 hooks waypoint 0.
            if (type == PointAndAction.listType[0])
            {
                if (x < 0)
                {
                    x = 0;
                }

                if (x > lastPathIndex)
                {
                    x = lastPathIndex;
                }

                M_SplineMove.events[x].AddListener(() =>
                {
                    action.Invoke();
                });
            }
            else if (type == PointAndAction.listType[1])
            {
                // Runs the action at once instead of deferring it.
                action.Invoke();
            }
            else if (type == PointAndAction.listType[2])
            {
                // Deferred to deadEvent, which Die fires only for player kills.
                deadEvent.AddListener(() =>
                {
                    action.Invoke();
                });
            }
            else if (type == PointAndAction.listType[3])
            {
                // Hooks every x-th waypoint, never waypoint 0. With x = 3 and last index 10 it
                // hooks 3, 6 and 9; a step of zero or less hooks none.
                for (int i = 1; x > 0 && i * x <= lastPathIndex; i++)
                {
                    M_SplineMove.events[i * x].AddListener(() =>
                    {
                        action.Invoke();

                    });
                }
            }
            else if (type == PointAndAction.listType[4])
            {
                // Hooks the waypoint offset by this enemy's index, so index 2 and x 1 hooks
                // waypoint 3.
                M_SplineMove.events[index + x].AddListener(() =>
                {
                    action.Invoke();
                });
            }
            else if (type == PointAndAction.listType[5])
            {
                // Counts back from the end by index: last index 10, index 2 and x 0 hook waypoint
                // 8.
                M_SplineMove.events[lastPathIndex - index + x].AddListener(() =>
                {
                    action.Invoke();
                });
            }
            else if (type == PointAndAction.listType[6])
            {
                // Runs when ForceRemove is called.
                forceRemoveEvent.AddListener(() =>
                {
                    action.Invoke();
                });
            }
            else
            {
                //defaultdelay
                this.Delay(x / 1000f, () =>
                {
                    action.Invoke();
                });
            }

        }

        /// <summary>
        /// Looks up the splineMove once and reuses it; the setter replaces the cached one.
        /// </summary>
        public splineMove M_SplineMove
        {
            get
            {
                if (splineMoveCache == null)
                {
                    splineMoveCache = GetComponent<splineMove>();
                }

                return splineMoveCache;
            }
            set { splineMoveCache = value; }
        }
        #endregion

        /// <summary>
        /// Only flags the enemy and fires its listeners; it does not despawn it or change any count
        /// here.
        /// </summary>
        public virtual void ForceRemove()
        {
            isRemoved = true;
            forceRemoveEvent.Invoke();
        }

        /// <summary>
        /// Health falls back to 5 when maxHP is zero or less. Clearing the listeners and waypoint
        /// events drops actions hooked during an earlier spawn, so new actions must be set after
        /// this call.
        /// </summary>
        public virtual void Restart()
        {
            if (maxHP > 0)
            {
                currentHP = maxHP;
            }
            else
            {
                Debug.LogError("Máu enemy <= 0, tự gán = 5");
                currentHP = 5;
            }

            isRemoved = false;

            LevelManager.aliveEnemy.Add(this);
            LevelManager.OnEnemySpawned(ID);

            forceRemoveEvent.RemoveAllListeners();
            deadEvent.RemoveAllListeners();
            M_SplineMove.events.Clear();
        }


        /// <summary>
        /// Acts only while the transform is spawned in EnemyPool, so a call after despawn does
        /// nothing. enemyRemain drops for every cause, but the explosion, kill count, score and
        /// deadEvent happen only for player kills.
        /// </summary>
        public virtual void Die(EnemyKilledBy type = EnemyKilledBy.Player)
        {
            if (PoolManager.Pools["EnemyPool"].IsSpawned(transform))
            {
                // Needs a TurnManager on the parent.
                transform.parent.GetComponent<TurnManager>().enemyRemain--;
                if (type == EnemyKilledBy.Player)
                {
                    Fu.SpawnExplosion(dieExplosion, transform.position, Quaternion.identity);
                    LevelManager.OnEnemyDie(ID, score);

                    deadEvent.Invoke();
                }

                if (PoolManager.Pools["PathPool"].IsSpawned(newPathTransform))
                {
                    PoolManager.Pools["PathPool"].Despawn(newPathTransform);
                }

                M_SplineMove.Stop();
                PoolManager.Pools["EnemyPool"].Despawn(transform, Const.EnemyPoolTransform);
                // aliveEnemy is what LevelManager polls after the last wave to end the level.
                LevelManager.aliveEnemy.Remove(this);
            }
        }


        /// <summary>
        /// Maps the number onto EnemyKilledBy and takes the same path.
        /// </summary>
        public virtual void Die(int type)
        {
            Die((EnemyKilledBy) type);
        }

        /// <summary>
        /// Set path và chạy
        /// </summary>
        public virtual void SetPath(PathManager path, int framePauseAfterSetPath = 0)
        {
            // Each enemy moves along its own pooled copy, placed at the enemy's position with the
            // source path's rotation.
            newPathTransform = PoolManager.Pools["PathPool"].Spawn(path.transform, transform.position, path.transform.rotation);

            // A Bezier path is computed before it is handed to the mover.
            if (newPathTransform.GetComponent<BezierPathManager>() != null)
            {
                BezierPathManager bPath = newPathTransform.GetComponent<BezierPathManager>();
                bPath.CalculatePath();
                M_SplineMove.SetPath(bPath);
            }
            else
            {
                M_SplineMove.SetPath(newPathTransform.GetComponent<PathManager>());
            }

            // Speed is read before the coroutine slows the mover, so the original value is
            // restored.
            StartCoroutine(PauseAndResumeMoveAfterFrame(M_SplineMove.speed, framePauseAfterSetPath));
        }

        /// <summary>
        /// With frame 2 the mover crawls at 0.01 for two frames, then speed is restored and
        /// RestartAnimator runs; frame 0 leaves speed and animator unchanged.
        /// </summary>
        protected virtual IEnumerator PauseAndResumeMoveAfterFrame(float startSpeed, int frame = 0)
        {
            if (frame > 0)
            {
                M_SplineMove.ChangeSpeed(0.01f);
                int i = 0;
                while (i < frame)
                {
                    yield return null;
                    i++;

                }

                M_SplineMove.ChangeSpeed(startSpeed);
                RestartAnimator();
            }
        }

        /// <summary>
        /// Empty hook for subclasses, called when movement resumes.
        /// </summary>
        protected virtual void RestartAnimator()
        {
        }

        /// <summary>
        /// HP 3 and damage 5 leave -2, so Die runs as a player kill and awards score.
        /// </summary>
        public virtual void OnTakeDamage(int damage)
        {
            currentHP -= damage;
            if (currentHP <= 0)
            {
                Die(EnemyKilledBy.Player);
            }
        }
    }
}
