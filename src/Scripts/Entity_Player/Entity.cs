/*
 * Awake caches components and baseline values that later calls restore: gravity, animation speed,
 * sprite alpha and facing. Update counts down each active elemental ailment held in the shared
 * CharacterStats, then calls the vertical position hook for subclasses. Facing is a float of 1 or
 * -1 kept in step with a 180 degree Y rotation, and the wall and step rays multiply it into their
 * direction. Knockback and movement share busyForKnockBackReturn: while a knockback coroutine
 * runs, SetVelocity does nothing, and OnDisable clears the flag. Most combat entry points are
 * empty virtuals that subclasses fill in.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 玩家、敌人与分身的基类：组件、朝向、碰撞检测、受击与元素异常的计时
/// </summary>
public class Entity : MonoBehaviour
{
    #region 组件
    public Animator anim { get; private set; }
    public Rigidbody2D rb { get; private set; }
    public CapsuleCollider2D capsuleCollider { get; private set; }
    public SpriteRenderer spriteRenderer { get; private set; }
    public EntityFX entityFX { get; private set; }
    public CharacterStats stats { get; private set; }
    public GameObject healthUI { get; private set; }

    /// <summary>
    /// Raised after every Flip, once both the facing value and the rotation have changed.
    /// </summary>
    public Action onFLipped;
    #endregion

    #region 移动信息
    /// <summary>
    /// facingRight holds 1 or -1 rather than a bool, so it can scale ray directions and speeds;
    /// Awake sets it to 1 and Flip negates it.
    /// </summary>
    [Header("Move info")]
    public float facingRight;
    public float moveSpeed;
    /// <summary>
    /// Both baselines are captured in Awake from the Rigidbody2D and the Animator; FreezeTime
    /// restores animation speed from originalAnimSpeed.
    /// </summary>
    public float originalGravity;
    public float originalAnimSpeed;
    #endregion

    #region 攻击信息
    [Header("Attack info")]
    public Transform attackCheck;
    /// <summary>
    /// In this class the radius is only used to draw the attack gizmo.
    /// </summary>
    public float attackCheckRadius;
    #endregion

    #region 碰撞信息
    [Header("Collision info")]
    [SerializeField] protected Transform groundCheck;
    [SerializeField] protected float groundCheckDistance;
    [SerializeField] protected Transform wallCheck;
    [SerializeField] protected float wallCheckDistance;
    [SerializeField] protected Transform ceilingCheck;
    [SerializeField] protected float ceilingCheckDistance;
    [SerializeField] protected Transform steppedXCheck;     //脚下台阶（水平方向）
    [SerializeField] protected float steppedXCheckDistance;
    [SerializeField] protected Transform steppedYCheck;     //脚下台阶（竖直方向）
    [SerializeField] protected float steppedYCheckDistance;
    /// <summary>
    /// All five detection rays hit only colliders on these layers.
    /// </summary>
    [SerializeField] protected LayerMask whatIsGround;

    /// <summary>
    /// This class never writes these flags itself; PlayerState.Update refreshes all of them except
    /// isSteppedY every frame from the detection methods.
    /// </summary>
    public bool isGrounded;
    public bool isWalled;
    public bool isCeilinged;
    public bool isSteppedX;
    public bool isSteppedY;
    #endregion

    #region 受击信息
    [Header("Knockback info")]
    public Vector2 knockBackPower;
    /// <summary>
    /// How long SetVelocity stays locked after a knockback starts.
    /// </summary>
    public float knockBackDuration;
    /// <summary>
    /// Sign applied to the x of the knockback power in HitKnockBack; nothing in this class sets it.
    /// </summary>
    public float knockBackDirection;
    public bool busyForKnockBackReturn;
    /// <summary>
    /// When false, HitKnockBack ends at once, leaving velocity and the lock untouched.
    /// </summary>
    public bool canBeKnockBacked = true;
    /// <summary>
    /// Time.time at the start of the most recent knockback that was allowed.
    /// </summary>
    public float lastTimeWasKnockBacked;
    #endregion

    #region 显示信息
    /// <summary>
    /// currentAlphaFadeOut is the running alpha of FadeOut and FadeIn and is reseeded from the
    /// sprite at each start. colorLosingSpeed is the alpha change per second: at 1, fading out from
    /// full alpha takes about 0.95 seconds before the final snap to 0.
    /// </summary>
    [Header("Fade info")]
    public float currentAlphaFadeOut;
    public float colorLosingSpeed = 1;

    [Header("Outline info")]
    public bool need2ChangeWhy;
    public float whyVariation;
    #endregion

    #region 生命周期
    /// <summary>
    /// Order matters here. spriteRenderer is read from the Animator's GameObject, so anim must be
    /// found first. The baselines below also need rb, anim and spriteRenderer to be set already.
    /// </summary>
    protected virtual void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        capsuleCollider = GetComponent<CapsuleCollider2D>();
        anim = GetComponentInChildren<Animator>();
        spriteRenderer = anim.GetComponent<SpriteRenderer>();
        entityFX = GetComponent<EntityFX>();
        stats = GetComponent<CharacterStats>();
        // healthUI is null when no HealthBar_UI exists among the children, inactive ones included.
        healthUI = GetComponentInChildren<HealthBar_UI>(true)?.gameObject;

        originalGravity = rb.gravityScale;
        originalAnimSpeed = anim.speed;
        currentAlphaFadeOut = spriteRenderer.color.a;
        // Assumes the object starts unrotated, facing right, so the facing value matches the
        // rotation.
        facingRight = 1;
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Ailment timers run before the position hook. An override of Update must call base, or
    /// ailments never expire.
    /// </summary>
    protected virtual void Update()
    {
        FrozenController();
        ThunderedController();
        FiredController();
        MeltController();
        SuperConductivityController();
        OverloadController();

        AdjustYPositionController();
    }

    /// <summary>
    /// A coroutine stopped by deactivation never reaches its last line. Clearing the lock here
    /// keeps SetVelocity working after the object is enabled again.
    /// </summary>
    protected virtual void OnDisable() => busyForKnockBackReturn = false;
    #endregion

    #region 碰撞检测
    /// <summary>
    /// Each check casts one ray from its marker; a hit on whatIsGround converts to true through
    /// RaycastHit2D's implicit bool.
    /// </summary>
    public bool isGroundedDetected() => Physics2D.Raycast(groundCheck.position, Vector2.down, groundCheckDistance, whatIsGround);
    /// <summary>
    /// Wall and horizontal step rays point the way the entity faces: with facingRight at -1 the ray
    /// goes left.
    /// </summary>
    public bool isWalledDetected() => Physics2D.Raycast(wallCheck.position, Vector2.right * facingRight, wallCheckDistance, whatIsGround);
    public bool isCeilingedDetected() => Physics2D.Raycast(ceilingCheck.position, Vector2.up, ceilingCheckDistance, whatIsGround);
    public bool isSteppedXDetected() => Physics2D.Raycast(steppedXCheck.position, Vector2.right * facingRight, steppedXCheckDistance, whatIsGround);
    public bool isSteppedYDetected() => Physics2D.Raycast(steppedYCheck.position, Vector2.down, steppedYCheckDistance, whatIsGround);

    /// <summary>
    /// Draws the ground, wall and ceiling rays and the attack circle; the two step rays are not
    /// drawn.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        Gizmos.DrawLine(groundCheck.position, groundCheck.position + Vector3.down * groundCheckDistance);
        Gizmos.DrawLine(wallCheck.position, wallCheck.position + Vector3.right * facingRight * wallCheckDistance);
        Gizmos.DrawLine(ceilingCheck.position, ceilingCheck.position + Vector3.up * ceilingCheckDistance);
        Gizmos.DrawWireSphere(attackCheck.position, attackCheckRadius);
    }
    #endregion

    #region 控制函数
    /// <summary>
    /// While a knockback is in progress, movement calls are ignored so states cannot cancel the
    /// push. HitKnockBack writes rb.velocity directly and is not affected.
    /// </summary>
    public void SetVelocity(float _xVelocity, float _yVelocity)
    {
        if (busyForKnockBackReturn)
            return;

        rb.velocity = new Vector2(_xVelocity, _yVelocity);
    }

    /// <summary>
    /// Facing and rotation change together, so two calls restore both.
    /// </summary>
    public virtual void Flip()
    {
        facingRight *= -1;
        transform.Rotate(0, 180, 0);

        onFLipped?.Invoke();
    }

    /// <summary>
    /// Empty hooks for subclasses. Update calls AdjustYPositionController every frame; this class
    /// never calls FlipController or whyVariationController.
    /// </summary>
    protected virtual void FlipController()
    {
    }

    protected virtual void AdjustYPositionController()
    {
    }

    protected virtual void whyVariationController()
    {
    }

    //时停：动画与刚体一起冻结
    public void FreezeTime(bool _timeFrozen)
    {
        anim.speed = _timeFrozen ? 0 : originalAnimSpeed;
        // Unfreezing always sets FreezeRotation alone, whatever constraints the body had before
        // freezing.
        rb.constraints = _timeFrozen ? RigidbodyConstraints2D.FreezeAll : RigidbodyConstraints2D.FreezeRotation;
    }

    /// <summary>
    /// Must be started as a coroutine. The unfreeze runs only if the coroutine reaches its end.
    /// </summary>
    public IEnumerator FreezeTimeFor(float _seconds)
    {
        FreezeTime(true);

        yield return new WaitForSeconds(_seconds);

        FreezeTime(false);
    }

    /// <summary>
    /// Sets velocity directly, then locks SetVelocity for knockBackDuration. Example: power (5, 3)
    /// with direction -1 gives velocity (-5, 3).
    /// </summary>
    protected IEnumerator HitKnockBack(Vector2 _knockBackPower)
    {
        if (!canBeKnockBacked)
            yield break;

        busyForKnockBackReturn = true;
        lastTimeWasKnockBacked = Time.time;
        rb.velocity = new Vector2(_knockBackPower.x * knockBackDirection, _knockBackPower.y);

        yield return new WaitForSeconds(knockBackDuration);

        busyForKnockBackReturn = false;
    }

    /// <summary>
    /// The base version only waits the given seconds; overrides add behaviour.
    /// </summary>
    public virtual IEnumerator BusyFor(float _seconds, string _eventName)
    {
        yield return new WaitForSeconds(_seconds);
    }

    /// <summary>
    /// Each frame lowers alpha by colorLosingSpeed per second until it reaches 0.05 or less, then
    /// snaps it to 0; the RGB values are kept. A sprite already at or below 0.05 snaps at once
    /// without waiting a frame.
    /// </summary>
    public virtual IEnumerator FadeOut()
    {
        currentAlphaFadeOut = spriteRenderer.color.a;
        while (currentAlphaFadeOut > 0.05f)
        {
            currentAlphaFadeOut -= Time.deltaTime * colorLosingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeOut);
            yield return null;
        }

        currentAlphaFadeOut = 0;
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0);
    }

    /// <summary>
    /// Mirror of FadeOut: alpha rises until it reaches 0.95 or more, then snaps to exactly 1.
    /// </summary>
    public IEnumerator FadeIn()
    {
        currentAlphaFadeOut = spriteRenderer.color.a;
        while (currentAlphaFadeOut < 0.95f)
        {
            currentAlphaFadeOut += Time.deltaTime * colorLosingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeOut);
            yield return null;
        }

        currentAlphaFadeOut = 1;
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1);
    }

    public virtual void Death()
    {
    }

    public virtual void Revive()
    {
    }
    #endregion

    #region 元素异常计时：持续时间耗尽时清除
    protected virtual void FrozenController()
    {
        // Because && short-circuits, the timer is reduced only while the ailment is active.
        // Removal fires on the first frame the remainder reaches 0 or below: 0.05 left with 0.02
        // frames goes 0.03, 0.01, -0.01, so three frames. The five controllers below follow the
        // same pattern.
        if (stats.isFrozen && (stats.restFrozenDurationLeft -= Time.deltaTime) <= 0)
            stats.RemoveFrozenAilment();
    }

    protected virtual void ThunderedController()
    {
        if (stats.isThundered && (stats.restThunderedDurationLeft -= Time.deltaTime) <= 0)
            stats.RemoveThunderedAilment();
    }

    protected virtual void FiredController()
    {
        if (stats.isFired && (stats.restFiredDurationLeft -= Time.deltaTime) <= 0)
            stats.RemoveFiredAilment();
    }

    protected virtual void MeltController()
    {
        if (stats.isMelted && (stats.restMeltStateDuration -= Time.deltaTime) <= 0)
            stats.RemoveMeltEffect();
    }

    protected virtual void SuperConductivityController()
    {
        if (stats.isSuperconducted && (stats.restSuperconductivityStateDuration -= Time.deltaTime) <= 0)
            stats.RemoveSuperConductivityEffect();
    }

    protected virtual void OverloadController()
    {
        if (stats.isOverloaded && (stats.restOverloadStateDuration -= Time.deltaTime) <= 0)
            stats.RemoveOverloadEffect();
    }
    #endregion

    #region 伤害控制函数
    /// <summary>
    /// The damage entry points are empty here except the three ailment ones, which only apply their
    /// ailment through stats; the transforms passed in are not used by the base versions.
    /// </summary>
    public virtual void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
    }

    public virtual void RegularDamage(Transform _transform)
    {
    }

    public virtual void PastDamage(Transform _playertransform, Transform _pastTransform)
    {
    }

    public virtual void SwordFlyDamage(Transform _transform)
    {
    }

    public virtual void FrozenDamage() => stats.ApplyFrozenAilment();

    public virtual void ThunderDamage(Transform _transform) => stats.ApplyThunderedAilment();

    public virtual void FiredDamage(Transform _transform) => stats.ApplyFiredAilment();
    #endregion
}
