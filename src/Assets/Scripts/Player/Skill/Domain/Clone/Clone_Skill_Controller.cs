/*
 * Controls a player clone spawned by several skills. SetupClone places it, sets its lifetime and
 * facing, and copies a percentage of the player's damage, crit and elemental stats into the
 * clone's own stats. Each Update counts the lifetime down. While time remains and clone attack is
 * unlocked, a raycast ahead chooses a random attack animation once an enemy is in range and the
 * cooldown has run out. When the lifetime ends, the clone fades and is destroyed; a dash clone
 * first releases a slot in the clone skill's shared list. A separate, non-destroying fade starts
 * once cloneAttackBeforeBoosted reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Clone_Skill_Controller : Entity
{
    [Header("Clone info")]
    public Player player;
    public CloneOriginal cloneOriginal;
    public CloneStats cloneStats { get; private set; }

    [Header("Hit Something Sound")]
    public AudioSource hitSound;

    [Header("Clone Existance")]
    private Coroutine attackDisappearCoroutine;
    private Coroutine timeEndDisappearCoroutine;
    /// <summary>
    /// Guards the dash-clone slot release, so the shared list is trimmed at most once per clone.
    /// </summary>
    [SerializeField] private bool isRemoved;
    [SerializeField] private float cloneTimer;

    [Header("Clone attack")]
    public bool isAttacking;
    /// <summary>
    /// Starts negative, so the first detected enemy can be attacked at once.
    /// </summary>
    public float attackCoolDownTimer = -1;
    [Space]
    public bool cloneAttackUnlocked;
    public bool cloneBoosted;
    /// <summary>
    /// Update begins the non-destroying fade once this reaches zero.
    /// </summary>
    public int cloneAttackBeforeBoosted = 1;
    [Space]
    public int currentAttack;
    [Space]
    public float attackCoolDownDuration;

    [SerializeField] private LayerMask whatIsEnemy; // 唯一与Entity脚本不同

    protected override void Awake()
    {
        base.Awake();
        player = PlayerManager.instance.player;
        // Yields null if stats is not a CloneStats, because `as` does not throw.
        cloneStats = stats as CloneStats; // 为该类型的对象转换
    }

    protected override void Start()
    {
        base.Start();

        isRemoved = false;

        // 制作的时候要求比玩家动起来快
        anim.speed = 1.1f;
    }

    protected override void Update()
    {
        // A clone with no origin set does nothing, not even its lifetime countdown, so SetupClone
        // must run first.
        if(cloneOriginal == CloneOriginal.Null)
        {
            return;
        }

        cloneTimer -= Time.deltaTime;

        if(cloneAttackBeforeBoosted == 0 && attackDisappearCoroutine == null) // 要求已经攻击过一次了
        {
            attackDisappearCoroutine = StartCloneDisappear(false); // 开始消失协程
        }

        // 无论如何，限时一到就死亡
        if (cloneTimer < 0)
        {
            // 如果分身的类型是来自PlayerDash技能，那么其资源在开始Disappear倒计时时就恢复了
            if (!isRemoved && cloneOriginal == CloneOriginal.PlayerDash)
            {
                // The list and counter are shared clone-skill state. The oldest entry at index 0
                // is removed, which need not be this clone. The count check avoids RemoveAt on an
                // empty list.
                lock (SkillManager.instance.clone.cloneListLock)
                {
                    if (SkillManager.instance.clone.cloneInList.Count != 0)
                    {
                        SkillManager.instance.clone.cloneInList.RemoveAt(0);
                        SkillManager.instance.clone.currentCloneNumber--;
                    }
                    isRemoved = true;
                }
            }

            if(timeEndDisappearCoroutine == null) // 防止每次进来都启动消逝
            {
                timeEndDisappearCoroutine = StartCloneDisappear(true); // 协程开始，删除分身
            }
        }
        else
        {
            // 启动攻击倒计时
            if(cloneAttackUnlocked) // 若解锁了分身攻击
            {
                if (isEnemyDetected() && attackCoolDownTimer < 0 && !isAttacking)
                {
                    isAttacking = true;
                    // Integer Random.Range excludes the maximum, so AttackNumber is 1, 2 or 3.
                    currentAttack = UnityEngine.Random.Range(1, 4);
                    anim.SetInteger("AttackNumber", currentAttack);
                    // Returning skips this frame's cooldown decrement.
                    return;
                }

                attackCoolDownTimer -= Time.deltaTime;
            }


        }
    }

    // x轴向上向右为正，否则为负，判断是否需要翻转角色
    public void SetupClone(Vector2 _newPosition, float _cloneDuration, bool _cloneAttackUnlocked, bool _cloneBoosted, 
        float _facingRight, CloneOriginal _cloneOriginal,
        DamageKind _damageKind, float _inheritPercentage)
    {
        // 必选项，复制攻击者的位置、自身生命时长是否与玩家联系起来、当前面向方向、
        transform.position = _newPosition;
        cloneOriginal = _cloneOriginal;
        cloneTimer = _cloneDuration;
        facingRight = _facingRight;

        // 伤害类型
        stats.damageKind = _damageKind;

        // 继承属性百分比分配
        stats.damage.SetDefaultValue((int)Math.Ceiling(player.playerStats.damage.GetValue() * _inheritPercentage));

        // 功率增加
        stats.physicsDamageIncrease.SetDefaultValue((int)Math.Ceiling(player.playerStats.physicsDamageIncrease.GetValue() * _inheritPercentage));
        stats.magicDamageIncrease.SetDefaultValue((int)Math.Ceiling(player.playerStats.magicDamageIncrease.GetValue() * _inheritPercentage));

        // 暴击
        stats.criticalChance.SetDefaultValue((int)Math.Ceiling(player.playerStats.criticalChance.GetValue() * _inheritPercentage));
        stats.criticalPower.SetDefaultValue((int)Math.Ceiling(player.playerStats.criticalPower.GetValue() * _inheritPercentage));

        // 元素
        stats.elementalMastery.SetDefaultValue((int)Math.Ceiling(player.playerStats.elementalMastery.GetValue() * _inheritPercentage));

        cloneAttackUnlocked = _cloneAttackUnlocked; // 否解锁了技能，用于构成是否生成攻击动画
        cloneBoosted = _cloneBoosted;

        // 转方向
        change2RightDirection(_facingRight);
    }

    // 反转角色
    private void change2RightDirection(float _facingRight)
    {
        // A negative direction rotates the clone 180° about Y. A positive one leaves the spawned
        // rotation unchanged.
        if (_facingRight < 0)
        {
            transform.Rotate(0, 180, 0);
        }
    }

    // 删除分身的启动
    public Coroutine StartCloneDisappear(bool choose2Delete)
    {
        gameObject.layer = LayerMask.NameToLayer("UnableSelect");
        return StartCoroutine(CloneFadeOut(choose2Delete));
    }

    public IEnumerator CloneFadeOut(bool choose2Delete)
    {
        // Waits for the inherited FadeOut coroutine to finish before deciding on destruction.
        yield return FadeOut();

        // 如果是因为时限问题而调用的淡出，那么就可以删除分身了
        if (choose2Delete)
        {
            // The attack-finished path passes false, so that clone fades but is destroyed only
            // later by the lifetime path.
            Destroy(gameObject, 1.25f); // 等待特效
        }
    }

    private bool isEnemyDetected()
    {
        // The ray starts attackCheckRadius behind attackCheck and runs 1.9 × radius forward,
        // covering from one radius behind to 0.9 radius ahead. For example, radius 1 facing right
        // at x 4 spans x 3 to 4.9.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(attackCheck.position.x - facingRight * attackCheckRadius, attackCheck.position.y),
            facingRight > 0 ? Vector2.right : Vector2.left, 1.9f * attackCheckRadius, whatIsEnemy);
        // A RaycastHit2D converts to true only when it struck a collider on the whatIsEnemy
        // layers.
        return hit;
    }

    // 可视化攻击检查点
    protected override void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(attackCheck.position, attackCheckRadius);

        Gizmos.color = Color.red;
        // Draws the same span the detection ray covers.
        Gizmos.DrawLine(new Vector3(attackCheck.position.x - facingRight * (attackCheckRadius), attackCheck.position.y),
            new Vector3(attackCheck.position.x + facingRight * 0.9f * (attackCheckRadius), attackCheck.position.y));
    }

    public void PlayCloneHitEnemySound(AudioSource _sound)
    {
        // 停止上一个音效
        if (hitSound != null)
        {
            // Stops the previous clip before switching, so repeated hits don't overlap.
            hitSound.Stop();
        }

        hitSound = _sound;
        // Plays at the source's own pitch. The null-conditional skips playback when no
        // AudioManager instance exists.
        AudioManager.instance?.PlaySFX(hitSound, transform, hitSound.pitch);
    }
}
