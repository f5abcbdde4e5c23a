/*
 * Defines the serializable setup data for enemies: starting HP, speed and ease, tween-to-point
 * steps, and path-change settings. It also defines a turn that spawns enemies from a list of mini
 * turns. Start gives each mini turn at least one start offset and sums the offsets into
 * totalEnemy. BeginTurn schedules spawns, and each spawn uses and removes the front offset of the
 * current mini turn, moving on to the next mini turn when its list is empty. Each spawned enemy is
 * configured by BeforeBaseEnemyExecute before InitEnemy, with HP scaled by campaign mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Tools;
using PathologicalGames;
using ZenveZa;
using Sirenix.OdinInspector;
using SWS;
using UnityEngine;
using Sequence = DG.Tweening.Sequence;

[Serializable]
public class EFirstProperty
{
    public int HP = -1;
    public float speed = 3f;
    public DG.Tweening.Ease easeType = DG.Tweening.Ease.Linear;
}

[Serializable]
public class DataTweenGoToPoint
{
    /// <summary>
    /// The flags start at bit 1, giving 2 and 4, so no member has value 1 and both together make 6.
    /// </summary>
    [Flags]
    public enum TypeShot
    {
        ShotODone = 1 << 1,
        SwitchSNP = 1 << 2
    }
    [LabelText("Action")]
    public TypeShot typeTimeShot;
    [LabelText("Delay Shot Complete")]
    public float delayShot;
    public Vector2 position;
    public bool isRelative;
    [LabelText("Duration / Delay")]
    public Vector2 durationNDelay;
    public DG.Tweening.LoopType loopType;
    public int numberLoop;
    public bool lookAhead;
    public DG.Tweening.Ease easeType = DG.Tweening.Ease.Linear;
    [ShowIf("lookAhead", true), Range(0, 60)]
    public float speedLook = 0.5f;
}

[Serializable]
public class DataActionSetPath
{
    [EnumToggleButtons, HideLabel]
    public ActionSetPath actionSetPath;
    [LabelText("Point Event")]
    public int point;
    [LabelText("Speed / Delay Speed")]
    public Vector2 dataSpeed;
    [LabelText("Delay: Pause Move / Shotting")]
    public Vector2 delayPauseMove;
}

[Serializable]
public class AttrSetPath
{
    [EnumToggleButtons, HideLabel, Title("Set Event Path Type", null, TitleAlignments.Left, true, true)]
    [OnValueChanged("ValueSetPathType")]
    public TypeSetPath setPathType = TypeSetPath.PathTurnES;
    [HideInInspector] public bool useChangeSpeed = true;
    public DG.Tweening.Ease easyNew;
    public PathManager newPath;
    public float delaySetPath;
    public DataActionSetPath[] dataAction;

    /// <summary>
    /// Odin calls this when setPathType changes in the inspector. PathTurnES resets to delay -1
    /// with Linear, NewPathES to delay 0 with Linear, and any other type to delay 0 with Unset.
    /// </summary>
    protected void ValueSetPathType()
    {
        if (setPathType == TypeSetPath.PathTurnES)
        {
            delaySetPath = -1;
            easyNew = DG.Tweening.Ease.Linear;
        }
        else if (setPathType == TypeSetPath.NewPathES)
        {
            delaySetPath = 0;
            easyNew = DG.Tweening.Ease.Linear;
        }
        else
        {
            delaySetPath = 0;
            easyNew = DG.Tweening.Ease.Unset;
        }
    }
}

[Serializable]
public class MiniTurnExLevelInGame : MiniTurn
{
    [ToggleGroup("FirstProperty")] [HideLabel]
    public EFirstProperty propertyFirst;
    [ToggleGroup("TweenGoToPointEvent")] public bool TweenGoToPointEvent;
    [ToggleGroup("TweenGoToPointEvent")] public int loopGoToPoint;
    [ToggleGroup("TweenGoToPointEvent")] public DataTweenGoToPoint[] tweenGoTPoint;
    [ToggleGroup("SetNewPathEvent")] public bool SetNewPathEvent;
    [ToggleGroup("SetNewPathEvent")] [HideLabel] public AttrSetPath attrSetPath;
    [ToggleGroup("PositionEnemy")] public List<Vector2> startPosition;
    public bool storeItem;

    [ToggleGroup("FirstProperty")] 
    public bool FirstProperty = true;
    [ToggleGroup("PositionEnemy")] 
    public bool PositionEnemy = true;
}

public class TurnDesign : TurnManager
{
    [BoxGroup("******** DESIGN TURN ********", showLabel: true, centerLabel: true)]
    public MiniTurnExLevelInGame[] listMiniTurn;

    private int idLevel;
    [DisplayAsString]
    public bool inGame = true;
    private Vector3 zero = Vector3.zero;
    
    private void Start()
    {
        SetupModeLevel();
        
        totalEnemy = 0;
        // An empty list leaves totalEnemy at 0 and does not touch enemyRemain.
        if (listMiniTurn.Length > 0)
        {
            for (int i = 0; i < listMiniTurn.Length; i++)
            {
                // A mini turn with no offsets gets one zero offset, so it still spawns one enemy
                // at the turn's position.
                if (listMiniTurn[i].startPosition.Count <= 0)
                {
                    listMiniTurn[i].startPosition.Add(zero);
                }
                totalEnemy += listMiniTurn[i].startPosition.Count;
            }
            enemyRemain = totalEnemy;
        }
    }

    private void SetupModeLevel()
    {
        // inGame is the inverse of menuIsHere, and idLevel is read only when in game.
        if (PersistentSingleton<DataEntitySys>.Instance.menuIsHere)
        {
            inGame = false;
        }
        else
        {
            inGame = true;
        }

        if (inGame)
        {
            idLevel = Singleton<SetupDataLevel>.Instance.idLevel;
        }
    }

    protected override void BeginTurn()
    {
        // The callback captures i, so it keeps its value across calls. With mini turns of 2 and 1
        // offsets: the first call spawns from turn 0 (one offset left), the second empties turn 0
        // and sets i to 1, and the third empties turn 1. That makes 3 spawns, matching totalEnemy.
        int i = 0;
        this.DoActionEveryTime<TurnDesign>(timeToNextEnemy, totalEnemy, () =>
            {
                Transform enemyToUse = PoolManager.Pools["EnemyPool"].Spawn(listMiniTurn[i].enemyPrefab,
                    transform.position + (Vector3)listMiniTurn[i].startPosition[0], transform.rotation, transform);

                BaseEnemyAI baseAI = enemyToUse.GetComponent<BaseEnemyAI>();
                BeforeBaseEnemyExecute(baseAI, i);
                InitEnemy(baseAI, listMiniTurn[i]);

                // Offsets are used up as enemies spawn, so after the turn the designed
                // startPosition lists are empty.
                listMiniTurn[i].startPosition.RemoveAt(0);
                if (listMiniTurn[i].startPosition.Count <= 0)
                {
                    i++;
                }
            });
        base.BeginTurn();
    }

    protected void BeforeBaseEnemyExecute(BaseEnemyAI baseAI, int i)
    {
        // These are cleared because a pooled enemy can keep data from its previous use; they are
        // set again below only when this mini turn enables them.
        baseAI.attrSetPath = null;
        baseAI.tweenGoTPointSeq = null;
        baseAI.maxHP = listMiniTurn[i].propertyFirst.HP;
        baseAI.M_SplineMove.speed = listMiniTurn[i].propertyFirst.speed;
        baseAI.M_SplineMove.easeType = listMiniTurn[i].propertyFirst.easeType;
        // Mode 1 doubles HP and mode 2 triples it; for example, HP 100 becomes 200 or 300.
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(1))
        {
            baseAI.maxHP += baseAI.maxHP;
        }
        else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(2))
        {
            baseAI.maxHP +=  baseAI.maxHP * 2;
        }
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
            // attrSetPath is a shared class instance, so for PathTurnES this writes the turn's
            // path and this mini turn's ease into the mini turn's own settings.
            if (listMiniTurn[i].attrSetPath.setPathType == TypeSetPath.PathTurnES)
            {
                baseAI.attrSetPath.newPath = path;
                baseAI.attrSetPath.easyNew = listMiniTurn[i].propertyFirst.easeType;
            }
        }
    }
}
