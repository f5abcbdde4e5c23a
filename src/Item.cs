/*
 * Drives a pooled pickup. On spawn it gets a random launch vector. Each frame it then follows an
 * arc that turns back at the screen sides, or homes in on the player after touching a magnetic
 * trigger. Touching the player applies the effect chosen by keyItem, plays a burst effect and
 * returns the item to ItemPool. keyItem is derived from typeItem in the inspector.
 */
using System;
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using PathologicalGames;
using Sirenix.OdinInspector;
using ZenveZa;
using UnityEngine;
using Random = UnityEngine.Random;

public class Item : MonoBehaviour
{
    /// <summary>
    /// giá trị item máu , gem . xp 
    /// </summary>
    public int valueItem;

    /// <summary>
    /// tên loại item
    /// </summary>
    [ValueDropdown("ValKeyItem")]
    [OnValueChanged("CheckKey")]
    public string typeItem;

    /// <summary>
    /// Set by CheckKey from typeItem; TriggerPlayerItem branches on it, 0 to 5 in the same order as
    /// ValKeyItem.
    /// </summary>
    [DisplayAsString]
    public int keyItem;

    string[] ValKeyItem = { "Gem", "LevelUp", "Live", "Shield", "Skill", "GemEvent"};

    /// <summary>
    /// lực văng từ trên xuống dưới
    /// </summary>
    [MinMaxSlider(0, 10)]
    public Vector2 force;

    /// <summary>
    /// Góc văng item
    /// </summary>
    [MinMaxSlider((-180.0f), 180.0f)]
    public Vector2 angle;

    /// <summary>
    /// Gravity for the arc in Update; it is applied against the scaled time t rather than seconds.
    /// </summary>
    const float g = 1f;
    Vector2 startVector;
    float startTime;
    Vector3 startPosition;
    public float speed = 3f;
    public float timeScale = 2f;
    float t;
    bool goToPlayer;
    /// <summary>
    /// When true, Update adds startVector.x to x each frame; when false, it subtracts it.
    /// </summary>
    private bool directV = true;
    private Transform targetPosition;
    private Vector3 bottomLeft;
    private Vector3 topRight;
    private Vector3 newPosition;
    private float goToPlayerSpeed = 10f;
    private PlayerHealth ph;

    /// <summary>
    /// Editor callback for typeItem; a string not in ValKeyItem leaves keyItem unchanged.
    /// </summary>
    private void CheckKey()
    {
        if (typeItem == "Gem")
        {
            keyItem = 0;
        }else if (string.Equals(typeItem, "LevelUp", StringComparison.Ordinal))
        {
            keyItem = 1;
        }else if (string.Equals(typeItem, "Live", StringComparison.Ordinal))
        {
            keyItem = 2;
        }else if (string.Equals(typeItem, "Shield", StringComparison.Ordinal))
        {
            keyItem = 3;
        }else if (string.Equals(typeItem, "Skill", StringComparison.Ordinal))
        {
            keyItem = 4;
        }else if (string.Equals(typeItem, "GemEvent", StringComparison.Ordinal))
        {
            keyItem = 5;
        }
    }

    void Start()
    {
        ph = QuickAccess.Player.gameObject.GetComponentInChildren<PlayerHealth>();
        
        if (keyItem.Equals(4))
        {
            var numberPlaneId = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
            // Sprite names are 1-based, so plane 0 shows item-special-1.
            spr.SetSprite("item-special-" + (numberPlaneId + 1));
        }

        //ВЫЧИСЛЯЕМ ГРАНИЦЫ ЭКРАНА
        bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane));
        // Viewport corners mapped to world space give the horizontal bounds that Update turns back
        // at.
        topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
        
        // Gems are worth double in a level when keyA is 3, so 5 becomes 10; this runs in Start,
        // once per instance.
        if(!PersistentSingleton<DataEntitySys>.Instance.menuIsHere && Singleton<SetupDataLevel>.Instance.keyA == 3 && keyItem == 0) 
        {
            valueItem += valueItem;
        }
    }

    public void Update()
    {
        // Toggles on every frame the item is past either edge, not only on the frame it crosses.
        if (transform.position.x > topRight.x || transform.position.x < bottomLeft.x)
        {
            directV = !directV;
        }

        // Arc time since spawn: with timeScale 2 and 0.5 s elapsed, t is 1, so y = startY +
        // startVector.y - 0.5.
        t = timeScale * (Time.time - startTime);
        float deltaTime = Time.deltaTime;

        if (goToPlayer && targetPosition.gameObject.activeInHierarchy == true)
        {
            // Chase speed grows by 50 per second while homing; OnSpawned does not reset it.
            goToPlayerSpeed += 50f * deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, targetPosition.position, goToPlayerSpeed * deltaTime);
        }
        else if (goToPlayer && targetPosition.gameObject.activeInHierarchy == false)
        {
            // Drops the chase if the player is inactive; the next frame resumes the arc from
            // newPosition.
            goToPlayer = false;
        }
        else
        {
            // x accumulates frame by frame so that direction flips take effect, while y is
            // recomputed from t each frame.
            newPosition.x += (directV ? 1 : -1) * (startVector.x * timeScale * deltaTime);
            newPosition.y = startPosition.y + startVector.y * t - 0.5f * (g * t * t);
            transform.position = newPosition;
        }
    }

    Vector3 vt3Fall = Vector3.up;

    /// <summary>
    /// При создании экземпляра предмета
    /// </summary>
    protected virtual void OnSpawned()
    {
        goToPlayer = false;
        directV = true;
        float forceV = UnityEngine.Random.Range(force.x, force.y);
        float angleV = UnityEngine.Random.Range(angle.x, angle.y);
        // Launch vector: an upward vector of length forceV, rotated by angleV through FuCore.
        startVector = FuCore.RotateVector2(Vector2.up * forceV, angleV);
        startPosition = transform.position;
        newPosition = startPosition;
        // Resetting startTime restarts t at zero, so a reused item launches from its new spawn
        // point.
        startTime = Time.time;
    }
    /// <summary>
    /// при деспавне экземпляра Предмета
    /// </summary>
    protected virtual void OnDespawned()
    {
        goToPlayer = false;
    }

    public GameObject effectItem;

    /// <summary>
    /// triggered on objects with isTrigger
    /// </summary>
    void OnTriggerEnter2D(Collider2D c)
    {
        if (c.CompareTag("DeadZone"))
        {
            Despawn();
        }
        else if (c.CompareTag("Magnetic"))
        {
            // The homing target is the player's transform, not the collider that was touched.
            targetPosition = QuickAccess.Player.transform;
            goToPlayer = true;
        }
        else if (c.CompareTag("Player"))
        {
            
            TriggerPlayerItem();
            // The effect and despawn run even when TriggerPlayerItem grants nothing.
            Fu.SpawnExplosion(effectItem, transform.position, Quaternion.identity);
            Despawn();
        }
    }
    public tk2dSprite spr;

    private Vector3 moveSpawn;

    #region Trigger Player item

    /// <summary>
    /// player ăn item
    /// </summary>
    private void TriggerPlayerItem()
    {
        // While the player cannot take items, only gems are counted; other keys are collected with
        // no effect.
        if (PlayerHealth.PlayerCanTakeItem)
        {
            if (keyItem == 0)
            {
                MasterAudio.PlaySound("Nhat_gems");
                ph.ValueCGems += valueItem;
            }
            else if (keyItem == 1)
            {
                
                MasterAudio.PlaySound("Nhat_powerup");
                ph.playerS.LevelGunNumber += valueItem;
            }
            else if (keyItem == 2)
            {
                ph.Live += valueItem;
            }
            else if (keyItem == 3)
            {
                ph.ActiveShield();
            }
            else if (keyItem == 4)
            {
                ph.ActiveSkill();
            }
            else if (keyItem == 5)
            {
                MasterAudio.PlaySound("Nhat_gems");
                // Event gems add one each, ignoring valueItem.
                ph.ValueCGemSpecial++;
            }
        }
        else
        {
            if (keyItem.Equals(0))
            {
                MasterAudio.PlaySound("Nhat_gems");
                ph.ValueCGems += valueItem;
            }
        }
    }

    #endregion

    /// <summary>
    /// Despawns this instance.
    /// </summary>
    public void Despawn()
    {
        // Despawns only if ItemPool still tracks this transform as spawned, so a repeated call
        // finds it gone and does nothing.
        if (PoolManager.Pools["ItemPool"].IsSpawned(transform))
        {
            PoolManager.Pools["ItemPool"].Despawn(transform);
        }
    }
}
