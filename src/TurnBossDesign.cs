/*
 * Builds a boss turn: one pooled boss enemy, followed by gun turrets that are spawned one per
 * frame and attached to the boss body at per-turret offsets. Start counts one enemy per turret
 * offset plus one for the boss, and a turret type with no offsets gets a single zero offset.
 * BeginTurn spawns the boss and configures it from bossTurn, then starts the turret coroutine,
 * then hands off to the base turn. HP is scaled by the campaign mode the same way for the boss and
 * the turrets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Tools;
using MovementEffects;
using PathologicalGames;
using ZenveZa;
using Sirenix.OdinInspector;
using SWS;
using UnityEngine;
using Sequence = DG.Tweening.Sequence;
using Ease = DG.Tweening.Ease;
using LoopType = DG.Tweening.LoopType;

public class TurnBossDesign : TurnManager
{
    [HideLabel, BoxGroup("BOSS HERE", showLabel: true, centerLabel: true)]
    public MiniTurnBoss bossTurn;

    [Serializable]
    public class PositionTurret
    {
        [OnValueChanged("SetPositonFist")]
        public GameObject enemyPrefab;
        public int hpTurret;
        public bool storeItem;
        public List<Vector2> startPosition;

        /// <summary>
        /// Odin calls this when enemyPrefab changes in the inspector. It resets the offsets to the
        /// prefab's own position, and the cast to Vector2 drops z.
        /// </summary>
        private void SetPositonFist()
        {
            startPosition.Clear();
            startPosition.Add(enemyPrefab.transform.position);
        }
    }
    
    [BoxGroup("******** DESIGN CHILD ********", showLabel: true, centerLabel: true)]
    public PositionTurret[] listGunTurret;

    private int idLevel;
    private Vector3 zero = Vector3.zero;
    
    private void Start()
    {
        idLevel = Singleton<SetupDataLevel>.Instance.idLevel;
        
        // Example: turret types with 3 offsets and 0 offsets give 3 + 1 (zero added) = 4, plus the
        // boss makes totalEnemy 5.
        totalEnemy = 0;
        foreach (PositionTurret t in listGunTurret)
        {
            if (t.startPosition.Count <= 0)
            {
                t.startPosition.Add(zero);
            }
            totalEnemy += t.startPosition.Count;
        }
        
        totalEnemy++;
        enemyRemain = totalEnemy;
    }
    
    [Serializable] 
    public class MiniTurnBoss : MiniTurn
    {
        [ToggleGroup("FirstProperty")] [HideLabel]
        public EFirstProperty propertyFirst;
        [ToggleGroup("TweenGoToPointEvent")] public bool TweenGoToPointEvent;
        [ToggleGroup("TweenGoToPointEvent")] public int loopGoToPoint;
        [ToggleGroup("TweenGoToPointEvent")] public DataTweenGoToPoint[] tweenGoTPoint;
        [ToggleGroup("SetNewPathEvent")] public bool SetNewPathEvent;
        [ToggleGroup("SetNewPathEvent")] [HideLabel] public AttrSetPath attrSetPath;
        public bool storeItem;
        
        [ToggleGroup("FirstProperty")] 
        public bool FirstProperty = true;
    }
    
    protected override void BeginTurn()
    {
        Transform enemyToUse = PoolManager.Pools["EnemyPool"].Spawn(bossTurn.enemyPrefab,
            transform.position, transform.rotation, transform);

        EnemyMulti baseMulti = enemyToUse.GetComponent<EnemyMulti>();
        BeforeBaseEnemyExecute(baseMulti);
        InitEnemy(baseMulti, bossTurn);

        // CancelWith ties the MEC coroutine to this object, so turret spawning stops along with
        // it.
        Timing.RunCoroutine(LoadingChild(baseMulti).CancelWith(gameObject));
        base.BeginTurn();
    }

    protected IEnumerator<float> LoadingChild(EnemyMulti baseMulti)
    {
        foreach (var gunTurretType in listGunTurret)
        {
            for (int i = 0; i < gunTurretType.startPosition.Count; i++)
            {
                Transform myInstance = PoolManager.Pools["EnemyPool"].Spawn(gunTurretType.enemyPrefab,
                    transform.position, transform.rotation, transform);

                EnemyChild turret = myInstance.GetComponent<EnemyChild>();
                turret.maxHP = gunTurretType.hpTurret;
                
                if (gunTurretType.storeItem)
                {
                    turret.CheckStoreItem();
                }

                // Campaign mode 1 doubles HP and mode 2 triples it, so hpTurret 50 becomes 100 or
                // 150. Any other mode leaves it unchanged.
                if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(1))
                {
                    turret.maxHP += turret.maxHP;
                }
                else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(2))
                {
                    turret.maxHP += turret.maxHP * 2;
                }
                
                turret.battleshipBody = baseMulti;
                turret.offsetToBody = gunTurretType.startPosition[i];
                turret.Restart();
                // Pooled turrets can return while still listed, so removing before adding keeps
                // one entry and puts it at the end.
                enemyList.Remove(turret);
                enemyList.Add(turret);

                // Waiting one frame spreads the turret spawns across frames instead of creating
                // them all at once.
                yield return Timing.WaitForOneFrame;
            }
        }
    }

    protected void BeforeBaseEnemyExecute(BaseEnemyAI baseAI)
    {
        // A pooled enemy may still carry path and tween data from an earlier spawn, so these are
        // cleared first and set again only when this turn enables them.
        baseAI.attrSetPath = null;
        baseAI.tweenGoTPointSeq = null;
        baseAI.maxHP = bossTurn.propertyFirst.HP;
        baseAI.M_SplineMove.speed = bossTurn.propertyFirst.speed;
        baseAI.M_SplineMove.easeType = bossTurn.propertyFirst.easeType;
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(1))
        {
            baseAI.maxHP += baseAI.maxHP;
        }
        else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(2))
        {
            baseAI.maxHP +=  baseAI.maxHP * 2;
        }

        if (bossTurn.storeItem)
        {
            baseAI.CheckStoreItem();
        }

        if (bossTurn.TweenGoToPointEvent)
        {
            baseAI.loopGoToPoint = bossTurn.loopGoToPoint;
            baseAI.tweenGoPoint = bossTurn.tweenGoTPoint;
        }

        if (bossTurn.SetNewPathEvent)
        {
            baseAI.attrSetPath = bossTurn.attrSetPath;
            // AttrSetPath is a class, so these writes land in the boss's shared attrSetPath
            // object, giving it this turn's path and the boss's ease type.
            if (bossTurn.attrSetPath.setPathType == TypeSetPath.PathTurnES)
            {
                baseAI.attrSetPath.newPath = path;
                baseAI.attrSetPath.easyNew = bossTurn.propertyFirst.easeType;
            }
        }
    }
}
