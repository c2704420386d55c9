/*
 * Player component that builds all player states on one shared state machine in Awake and starts
 * it in idle in Start. Each unpaused frame it updates the current state and counts down the flask
 * cooldown. Unless the black hole skill is active or the player is dead, it also updates the
 * outline offset and facing. Input System callbacks either record button flags for states to read
 * or change state directly for jump, crouch, dash and black hole. Other members run equipment
 * effects through the inventory, keep ailment timers running during the black hole skill, move and
 * recolor crystal objects, and swap hit sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// 玩家类，用来记录玩家所需要有的组件，并可以控制玩家
/// </summary>
public class Player : Entity
{
    #region 状态变量
    [Header("Some stuff")]
    public bool busyForAimReturn;

    [SerializeField] public float aimReturnInterval;

    [Space]

    [SerializeField] public bool busyForCatchReturn;

    [SerializeField] public float catchReturnInterval;

    [Space]
    [SerializeField] public Transform playerCenterTransform;

    [Header("Hit Something Sound")]

    [SerializeField] public AudioSource hitSound;
    [SerializeField] public AudioSource hitMissSound;
    #endregion

    #region 输入信息
    [Header("Input info")]
    [SerializeField] public float xInput;
    [SerializeField] public float yInput;
    [Space]
    [SerializeField] public bool jumpInput;
    [SerializeField] public bool keepDownInput;
    [SerializeField] public bool attackInput;
    [Space]
    [SerializeField] public bool dashInput;
    [SerializeField] public bool swordThrowInput;
    [SerializeField] public bool parryInput;
    [Space]
    [SerializeField] public bool aimInput;
    #endregion

    #region 蹲伏信息
    [Header("KeepDown info")]
    [SerializeField] public bool isKeepDown;
    [SerializeField] public float keepDownSpeed;     //移动速度
    #endregion

    #region 跳跃相关
    [Header("Jump info")]
    [SerializeField] public float jumpForce;       //跳跃的速度
    [SerializeField] public int jumpRestTimes;     //剩余的跳跃次数
    [SerializeField] public int jumpTimesMax;      //最大可跳跃次数
    #endregion

    #region 滑铲信息
    [Header("Slide info")]
    [SerializeField] public bool isSliding;
    [SerializeField] public float slideSpeed;    //滑铲速度
    [SerializeField] public float slidingRestTime;
    [SerializeField] public float slidingTime;
    #endregion

    #region 攻击信息
    [Header("Attack info")]
    [SerializeField] public bool isAttacking;            //是否正在攻击中
    [SerializeField] public int comboCounter;
    [SerializeField] public float counterAttackDuration;
    [SerializeField] public bool isCounterAttacking;
    #endregion

    #region 玩家碰撞器信息
    [Header("Capsule collider")]
    [SerializeField] public Vector2 originalSize;
    [SerializeField] public Vector2 originalOffset;
    #endregion

    #region 飞剑技能信息
    [Header("SwordThrow tree")]
    [SerializeField] public bool hasSword;
    [SerializeField] public GameObject lightinghSword;
    [SerializeField] public SwordThrow_Skill_Controller lightingSwordController;
    [SerializeField] public GameObject bounceSword;
    [SerializeField] public SwordThrow_Skill_Controller bounceSwordController;
    #endregion

    #region 突进技能信息
    [Header("Dash tree")]
    [SerializeField] public float dashForce;
    [SerializeField] public bool isDashing;
    [SerializeField] public float dashingRestTime;
    [SerializeField] public float dashingTime;
    [SerializeField] public float dashDiraction;
    #endregion

    #region 黑洞技能信息
    [Header("Blackhole info")]
    [SerializeField] public bool isKilling;
    [SerializeField] public bool skillOver;
    [SerializeField] public Blackhole_Skill_Controller blackholeController;
    #endregion

    #region 元素信息
    [Header("Crystal info")]
    [SerializeField] public List<GameObject> crystals;
    [SerializeField] public CryStalType crystalType;
    [SerializeField] public ElementsType currentCrystalElementType;
    #endregion

    #region 装备使用
    [Header("Equipment cool down info")]
    [SerializeField] public bool isEquippedFlask;
    [SerializeField] public float flaskCooldownTimer;
    #endregion

    #region 封装属性
    public PlayerStateMachine stateMachine { get; private set; }

    public PlayerIdleState idleState { get; private set; }
    public PlayerMoveState moveState { get; private set; }
    public PlayerKeepDownState keepDownState { get; private set; }
    public PlayerJumpState jumpState { get; private set; }
    public PlayerFallState fallState { get; private set; }
    public PlayerDashState dashState { get; private set; }
    public PlayerSlideState slideState { get; private set; }
    public PlayerWallSlideState wallSlideState { get; private set; }
    public PlayerWallJumpState wallJumpState { get; private set; }
    public PlayerPrimaryAttackState primaryAttackState { get; private set; }
    public PlayerCounterAttackState counterAttackState { get; private set; }
    public PlayerAimSwordState aimSwordState { get; private set; }
    public PlayerCatchSwordState catchSwordState { get; private set; }
    public PlayerBlackholeState blackholeState { get; private set; }
    public PlayerDeadState deadState { get; private set;}

    public PlayerStats playerStats { get; private set; }
    public PlayerInput playerInput { get; private set; }

    public SkillManager skill;
    #endregion

    #region 生命周期
    protected override void Awake()
    {
        base.Awake();

        // The as cast leaves playerStats null if stats is not a PlayerStats.
        playerStats = stats as PlayerStats;
        playerInput = GetComponent<PlayerInput>();

        stateMachine = new PlayerStateMachine();

        // Each state gets the animation bool name it uses. The fall, wall jump and black hole
        // states all pass "Jump".
        idleState = new PlayerIdleState(this, stateMachine, "Idle");
        moveState = new PlayerMoveState(this, stateMachine, "Move");
        keepDownState = new PlayerKeepDownState(this, stateMachine, "KeepDown");
        jumpState = new PlayerJumpState(this, stateMachine, "Jump");
        fallState = new PlayerFallState(this, stateMachine, "Jump");
        dashState = new PlayerDashState(this, stateMachine, "Dash");
        slideState = new PlayerSlideState(this, stateMachine, "Slide");
        wallSlideState = new PlayerWallSlideState(this, stateMachine, "WallSlide");
        wallJumpState = new PlayerWallJumpState(this, stateMachine, "Jump");
        primaryAttackState = new PlayerPrimaryAttackState(this, stateMachine, "Attack");
        counterAttackState = new PlayerCounterAttackState(this, stateMachine, "CounterAttack");
        aimSwordState = new PlayerAimSwordState(this, stateMachine, "AimSword");
        catchSwordState = new PlayerCatchSwordState(this, stateMachine, "CatchSword");
        blackholeState = new PlayerBlackholeState(this, stateMachine, "Jump");
        deadState = new PlayerDeadState(this, stateMachine, "Dead");

        // Pausing stops and resuming restarts the looping footstep or wall-slide sound, chosen by
        // whichever state is current at that moment.
        UI.instance.onGameContinue += StartLoopSound;
        UI.instance.onGamePause += StopLoopSound;
    }

    protected override void Start()
    {
        base.Start();
        // Unity runs Start before the first Update, so currentState is set before Update calls
        // into it.
        stateMachine.Initialize(idleState);

        // skill is read from the singleton here rather than in Awake. The dash, crystal and black
        // hole callbacks dereference it.
        skill = SkillManager.instance;

        // The starting capsule size and offset are recorded so they can be restored after being
        // changed.
        originalSize = capsuleCollider.size;    //初始化玩家碰撞器大小
        originalOffset = capsuleCollider.offset;    //初始化玩家碰撞器偏移
    }

    protected override void Update()
    {
        // While paused, nothing in this Update runs, including the base Entity update and the
        // flask timer.
        if (UI.instance.isGamePaused)
            return;

        base.Update();

        stateMachine.currentState.Update();

        FlaskCoolDownController();

        // During the black hole skill and after death, outline offset and flipping are skipped,
        // but the state update and flask countdown still run.
        if (isKilling)
            return;

        if (stateMachine.currentState == deadState)
            return;

        whyVariationController();
        FlipController();
    }

    /// <summary>
    /// 当动画播放完毕时执行的函数
    /// </summary>
    public void AninmationFinishTrigger() => stateMachine.currentState.AnimationFinishTrigger();
    #endregion

    #region 事件回调相关函数
    //水平输入信息回调函数
    public void GetHorizontalInput(InputAction.CallbackContext ctx) => xInput = ctx.ReadValue<float>();

    //跳跃输入回调函数
    public void Jump(InputAction.CallbackContext ctx)
    {
        // The started and canceled phases track in jumpInput whether the button is held. Only
        // performed triggers a jump.
        if (ctx.started)
            jumpInput = true;

        if (ctx.canceled)
            jumpInput = false;

        if (ctx.performed)
        {
            // A performed jump does nothing here while isWalled is set.
            if (isWalled)
                return;

            else
            {
                if (!isKeepDown)
                {
                    // jumpRestTimes above zero is the only count checked before entering
                    // jumpState.
                    if (!isCeilinged && jumpRestTimes > 0)
                        stateMachine.ChangeState(jumpState);
                }
                else
                {
                    // While crouched, a grounded jump is applied as a velocity change without
                    // entering jumpState. Zeroing jumpRestTimes blocks the jumpState path above
                    // until it is refilled.
                    if (isGrounded)
                    {
                        SetVelocity(rb.velocity.x, jumpForce);
                        jumpRestTimes = 0;

                        AudioManager.instance?.StopSFX(22);
                        AudioManager.instance?.PlaySFX(22, null);
                    }
                }
            }
        }
    }

    //蹲伏回调函数
    public void KeepDown(InputAction.CallbackContext ctx)
    {
        if (ctx.started)
            keepDownInput = true;

        if (ctx.canceled)
            keepDownInput = false;

        if (ctx.performed)
        {
            // Crouching is refused while wall sliding, dashing, sliding or aiming. Any other
            // current state switches to keepDownState.
            if (stateMachine.currentState == wallSlideState)
                return;
            if (stateMachine.currentState == dashState)
                return;
            if (stateMachine.currentState == slideState)
                return;
            if (stateMachine.currentState == aimSwordState)
                return;

            stateMachine.ChangeState(keepDownState);
        }
    }

    //攻击回调函数
    public void Attack(InputAction.CallbackContext ctx)
    {
        if (ctx.performed)
            attackInput = true;

        if (ctx.canceled)
            attackInput = false;
    }

    //突进技能回调函数
    public void DashSkill(InputAction.CallbackContext ctx)
    {
        if (ctx.started)
            dashInput = true;

        if (ctx.canceled)
            dashInput = false;

        if (ctx.performed)
        {
            // A dash needs an unlocked dash type other than None and is refused while walled,
            // crouched or isSteppedX.
            if (skill.dash.dashType == DashType.None)
                return;

            if (isWalled || isKeepDown || isSteppedX)
                return;

            dashDiraction = xInput;

            // With no horizontal input and no attack, the dash goes the way the player faces. For
            // example, a negative facingRight gives a negative direction. While attacking with no
            // input, the direction stays 0 and the check below blocks the dash.
            if (!isAttacking && dashDiraction == 0)
                dashDiraction = facingRight;

            if (skill.dash.SkillReady() && dashDiraction != 0)
            {
                // The cooldown is consumed before the state changes.
                skill.dash.UseSkill();
                stateMachine.ChangeState(dashState);
            }
        }
    }

    //飞剑技能回调函数
    public void SwordThrowSkill(InputAction.CallbackContext ctx)
    {
        if (ctx.performed)
            swordThrowInput = true;

        if (ctx.canceled)
            swordThrowInput = false;
    }

    //瞄准回调函数
    public void Aim(InputAction.CallbackContext ctx)
    {
        if (ctx.performed)
            aimInput = true;

        if (ctx.canceled)
            aimInput = false;
    }

    //元素技能回调函数
    public void CrystalSkill(InputAction.CallbackContext ctx)
    {
        // The skill reacts only to the started phase, so it fires once per press.
        if (ctx.started)
        {
            if (isKilling)
                return;

            if (skill.crystal.SkillReady())
            {
                skill.crystal.UseSkill();

                // The sound index is 14 minus currentIndex. For example, currentIndex 0 plays 14
                // and currentIndex 1 plays 13.
                AudioManager.instance?.PlaySFX(-skill.crystal.currentIndex + 14, null);
            }
        }
    }

    //黑洞技能回调函数
    public void BlackholeSkill(InputAction.CallbackContext ctx)
    {
        // Refused while a black hole controller still exists or the skill is active. There is no
        // phase check, so any callback phase reaching the ready check can request the state.
        if (blackholeController != null)
            return;

        if (isKilling)
            return;

        if (skill.blackhole.SkillReady())
            stateMachine.ChangeState(blackholeState);
    }

    //格挡技能回调函数
    public void ParrySkill(InputAction.CallbackContext ctx)
    {
        if (ctx.performed)
            parryInput = true;

        if (ctx.canceled)
            parryInput = false;
    }

    public void FlaskUse(InputAction.CallbackContext ctx)
    {
        // A negative timer means the cooldown has run out. Using the flask resets it to the
        // inventory's flaskCooldown, which FlaskCoolDownController then counts down.
        if (flaskCooldownTimer < 0 && isEquippedFlask)
        {
            // onFlaskUse is invoked only when it has subscribers.
            if (Inventory.instance.onFlaskUse != null)
                Inventory.instance.onFlaskUse();
            PlayerFlaskEffect("Both");   //执行药剂上的效果

            flaskCooldownTimer = Inventory.instance.flaskCooldown;     //药剂冷却时间

            AudioManager.instance?.PlaySFX(12, null);
        }
    }
    #endregion

    #region 控制函数
    protected override void AdjustYPositionController()
    {
        // Below y = -200 the player is moved to the candle GameManager reports as closest, or to
        // the world origin when none is returned.
        if (transform.position.y < -200)
        {
            Candle closestCandle = GameManager.instance.FindClosestCandle(transform.position);

            if (closestCandle != null)    //传送到最近的蜡烛位置
            {
                transform.position = closestCandle.transform.position;
            }
            else
                transform.position = new Vector3(0, 0, 0);
        }
    }

    //翻转控制函数
    protected override void FlipController()
    {
        // Facing is frozen while catching the sword. Without horizontal input, or while dashing,
        // walled, stepped, sliding or attacking, it also stays unchanged.
        if (stateMachine.currentState == catchSwordState)
            return;

        if (xInput != 0)
        {
            if (isDashing)
                return;
            if (isWalled)
                return;
            if (isSteppedX)
                return;
            if (isSliding)
                return;
            if (isAttacking)
                return;

            // The player flips only when actually moving against the facing sign faster than 0.1.
            // For example, facingRight 1 and velocity.x -0.5 gives -0.5 < 0 and 0.5 > 0.1, so Flip
            // runs.
            if (rb.velocity.x * facingRight < 0 && Math.Abs(rb.velocity.x) > 0.1f)
                Flip();
        }
    }

    //轮廓显示变量处理函数
    protected override void whyVariationController()
    {
        // When both flags are set, crouching wins, giving 0.55 rather than 1. These offsets match
        // the ones used in ChangeCrystalPosition.
        need2ChangeWhy = isKeepDown || isSliding;
        if (isKeepDown)
            whyVariation = 0.55f;
        else if (isSliding)
            whyVariation = 1f;
        else
            whyVariation = 0;
    }

    //药剂控制函数
    private void FlaskCoolDownController()
    {
        // The timer stops once it drops below zero, which is the point at which FlaskUse allows
        // another use.
        if (flaskCooldownTimer >= 0 && isEquippedFlask)
            flaskCooldownTimer -= Time.deltaTime;
    }

    //元素相关效果，玩家因为有技能需要再处理
    protected override void FrozenController()
    {
        // While the black hole skill runs, this override ticks the remaining ailment time itself
        // and removes the ailment at zero instead of calling the base handling. The five
        // controllers below follow the same pattern.
        if (isKilling)  //如果处于黑洞技能状态下，那么清除元素效果的时间需要依据黑洞技能
        {
            if (stats.restFrozenDurationLeft > 0)
            {
                stats.restFrozenDurationLeft -= Time.deltaTime;
                return;
            }

            stats.RemoveFrozenAilment();
        }
        else
            base.FrozenController();
    }
    protected override void ThunderedController()
    {
        if (isKilling)  //如果处于黑洞技能状态下，那么清除元素效果的时间需要依据黑洞技能
        {
            if (stats.restThunderedDurationLeft > 0)
            {
                stats.restThunderedDurationLeft -= Time.deltaTime;
                return;
            }

            stats.RemoveThunderedAilment();
        }
        else
            base.ThunderedController();
    }

    protected override void FiredController()
    {
        if (isKilling)  //如果处于黑洞技能状态下，那么清除元素效果的时间需要依据黑洞技能
        {
            if (stats.restFiredDurationLeft > 0)
            {
                stats.restFiredDurationLeft -= Time.deltaTime;
                return;
            }

            stats.RemoveFiredAilment();
        }
        else
            base.FiredController();
    }

    protected override void MeltController()
    {
        if (isKilling)  //如果处于黑洞技能状态下，那么清除元素效果的时间需要依据黑洞技能
        {
            if (stats.restMeltStateDuration > 0)
            {
                stats.restMeltStateDuration -= Time.deltaTime;
                return;
            }

            stats.RemoveMeltEffect();
        }
        else
            base.MeltController();
    }

    protected override void SuperConductivityController()
    {
        if (isKilling)  //如果处于黑洞技能状态下，那么清除元素效果的时间需要依据黑洞技能
        {
            if (stats.restSuperconductivityStateDuration > 0)
            {
                stats.restSuperconductivityStateDuration -= Time.deltaTime;
                return;
            }

            stats.RemoveSuperConductivityEffect();
        }
        else
            base.SuperConductivityController();
    }

    protected override void OverloadController()
    {
        if (isKilling)  //如果处于黑洞技能状态下，那么清除元素效果的时间需要依据黑洞技能
        {
            if (stats.restOverloadStateDuration > 0)
            {
                stats.restOverloadStateDuration -= Time.deltaTime;
                return;
            }

            stats.RemoveOverloadEffect();
        }
        else
            base.OverloadController();
    }

    //对于不同的状态造成的约束，用协程来实现
    public override IEnumerator BusyFor(float _seconds, string _eventName)
    {
        // Only "Aim" and "Catch" are recognised. The wait length comes from aimReturnInterval or
        // catchReturnInterval, and any other name logs and ends at once.
        if (_eventName == "Aim")
        {
            // The flag is true for aimReturnInterval seconds and then cleared.
            busyForAimReturn = true;

            yield return new WaitForSeconds(aimReturnInterval);

            busyForAimReturn = false;
        }
        else if (_eventName == "Catch")
        {
            busyForCatchReturn = true;

            yield return new WaitForSeconds(catchReturnInterval);

            busyForCatchReturn = false;
        }
        else
        {
            Debug.Log("_eventName Invalid");
            yield break;
        }
    }

    public IEnumerator Wait2PlayThrowSound()
    {
        // The coroutine polls once per frame until the game is unpaused, so the drop sound is
        // deferred rather than played during a pause.
        while(UI.instance.isGamePaused)
            yield return null;

        AudioManager.instance?.PlaySFX(AudioManager.SFXSoundName.DropItem, null);
    }

    /// <summary>
    /// 飞剑归来时，捕捉飞剑的函数
    /// </summary>
    public void CatchSword()
    {
        // Catching always enters catchSwordState and schedules bounceSword's GameObject for
        // destruction 0.25 seconds later.
        if (!hasSword)
        {
            hasSword = true;
        }

        stateMachine.ChangeState(catchSwordState);

        Destroy(bounceSword, 0.25f);
    }

    public void DestroyBlackhole()
    {
        // blackholeController must be set here. Destroy takes effect at the end of the frame, and
        // skillOver is raised immediately.
        Destroy(blackholeController.gameObject);
        skillOver = true;
    }

    //水晶位置控制，isChanged表示不同状态下显示不一样的位置
    public void ChangeCrystalPosition(bool isChanged, string eventnName)
    {
        // Offsets are 0.55 for "KeepDown", 1 for "Slide" and 0 otherwise. True raises every
        // crystal and false lowers it, so a raise and a lower with the same event name cancel out;
        // for example, Slide moves crystals up 1 and then down 1.
        float yOffset;
        if (eventnName == "KeepDown")
            yOffset = 0.55f;
        else if (eventnName == "Slide")
            yOffset = 1f;
        else
            yOffset = 0;

        if (!isChanged)
        {
            foreach (var crystal in crystals)
                crystal.transform.position = new Vector2(crystal.transform.position.x, crystal.transform.position.y - yOffset);
        }
        else
        {
            foreach (var crystal in crystals)
                crystal.transform.position = new Vector2(crystal.transform.position.x, crystal.transform.position.y + yOffset);
        }
    }

    //显示所有水晶颜色
    public void ShowAllCrystals()
    {
        // Every crystal takes the crystal skill's currentColor, whereas HideAllCrystals uses white
        // with zero alpha.
        foreach (var crystal in crystals)
            crystal.GetComponentInChildren<SpriteRenderer>().color = skill.crystal.currentColor;
    }

    //隐藏所有水晶颜色
    public void HideAllCrystals()
    {
        foreach (var crystal in crystals)
            crystal.GetComponentInChildren<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }

    //单个水晶控制显示函数
    public void CrystalExistControl()
    {
        foreach (var crystal in crystals)
        {
            SpriteRenderer sp = crystal.GetComponentInChildren<SpriteRenderer>();
            // Crystals are hidden for None and shown in currentColor for CrystalOre. For any other
            // type, both color and crystalType are left as they were.
            if (skill.crystal.crystalType == CryStalType.None)
            {
                sp.color = new Color(1, 1, 1, 0);
                crystalType = CryStalType.None;
            }
            else if (skill.crystal.crystalType == CryStalType.CrystalOre)
            {
                sp.color = skill.crystal.currentColor;
                crystalType = CryStalType.CrystalOre;
            }
        }
    }

    //基于元素的水晶颜色控制
    public void CrystalColorChange()
    {
        foreach (var crystal in crystals)
        {
            SpriteRenderer sp = crystal.GetComponentInChildren<SpriteRenderer>();
            // currentColor is taken from the matching element color and applied. For any other
            // element the previous currentColor is reapplied. The assignment repeats once per
            // crystal with the same result.
            if (skill.crystal.elementsType == ElementsType.Frozen)
            {
                skill.crystal.currentColor = skill.crystal.frozenColor;
                currentCrystalElementType = ElementsType.Frozen;
            }
            else if (skill.crystal.elementsType == ElementsType.Thundered)
            {
                skill.crystal.currentColor = skill.crystal.thunderedColor;
                currentCrystalElementType = ElementsType.Thundered;
            }
            else if (skill.crystal.elementsType == ElementsType.Fired)
            {
                skill.crystal.currentColor = skill.crystal.firedColor;
                currentCrystalElementType = ElementsType.Fired;
            }

            sp.color = skill.crystal.currentColor;

        }
    }
    #endregion

    #region 抽象类控制相关函数

    #region 角色死亡相关
    public override void Death()
    {
        base.Death();

        // After deadState becomes current, Update stops adjusting outline offset and facing.
        stateMachine.ChangeState(deadState);
    }

    public override void Revive()
    {
        base.Revive();
    }

    #endregion
    #region 装备使用
    public void PlayerWeaponEffect(string model, List<Enemy> _enemies = null)
    {
        // The ?. skips the effect when no weapon is returned. Enemies come from the caller, or
        // null by default.
        var equipment = Inventory.instance.GetEquipmentByType(EquipmentType.Weapon);

        equipment?.ExecuteItemEffect(model, this, _enemies);
    }

    public void PlayerAmuletEffect(string model)
    {
        // Targets are the enemies found around the crystal skill's enemyCheck within
        // enemyCheckRadius, not enemies chosen by the caller.
        List<Enemy> enemies = skill.crystal.FindAllEnemies(skill.crystal.enemyCheck, skill.crystal.enemyCheckRadius);

        var equipment = Inventory.instance.GetEquipmentByType(EquipmentType.Amulet);

        equipment?.ExecuteItemEffect(model, this, enemies);
    }

    public void PlayerFlaskEffect(string model)
    {
        List<Enemy> enemies = skill.crystal.FindAllEnemies(skill.crystal.enemyCheck, skill.crystal.enemyCheckRadius);

        var equipment = Inventory.instance.GetEquipmentByType(EquipmentType.Flask);

        equipment?.ExecuteItemEffect(model, this, enemies);
    }

    public void PlayerArmorEffect(string model)
    {
        var equipment = Inventory.instance.GetEquipmentByType(EquipmentType.Armor);

        equipment?.ExecuteItemEffect(model, this, null);
    }
    #endregion

    #region 伤害控制函数
    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // A dead player ignores all damage. Otherwise the base handling runs first, and None or
        // unlisted types do nothing more.
        if (stats.isDead)
            return;

        base.AbstructControl(_damageType, _transform, _pastTransform);

        switch (_damageType)
        {
            case DamageType.None:
                break;
            case DamageType.Regular:
                RegularDamage(_transform);
                break;
            case DamageType.Past:
                PastDamage(_transform, _pastTransform);
                break;
            case DamageType.SwordFly:
                SwordFlyDamage(_transform);
                break;
            case DamageType.Frozen:
                FrozenDamage();
                break;
            case DamageType.Thunder:
                ThunderDamage(_transform);
                break;
            case DamageType.Fired:
                FiredDamage(_transform);
                break;
            default:
                break;
        }
    }

    public override void RegularDamage(Transform _transform)
    {
        base.RegularDamage(_transform);
    }
    public override void PastDamage(Transform _playertransform, Transform _pastTransform)
    {
        base.PastDamage(_playertransform, _pastTransform);
    }

    public override void SwordFlyDamage(Transform _transform)
    {
        base.SwordFlyDamage(_transform);
    }

    public override void FrozenDamage()
    {
        base.FrozenDamage();
    }

    public override void ThunderDamage(Transform _transform)
    {
        base.ThunderDamage(_transform);
    }

    public override void FiredDamage(Transform _transform)
    {
        base.FiredDamage(_transform);
    }
    #endregion
    #endregion

    #region UI相关
    public void ShowPlayerHealthBar()
    {
        // Element slot images are made opaque only when they hold a sprite, so empty slots stay
        // transparent. All other images become fully opaque, and only alpha changes.
        Image[] UIs = healthUI.GetComponentsInChildren<Image>();

        foreach (Image img in UIs)
        {
            if (img.GetComponent<ElementsPresentSlot_UI>() == null)
                img.color = new Color(img.color.r, img.color.g, img.color.b, 1);
            else
            {
                if (img.sprite != null)
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 1);
                else
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
            }
        }

    }

    public void HidePlayerHealthBar()
    {
        Image[] UIs = healthUI.GetComponentsInChildren<Image>();
        foreach (Image img in UIs)
        {
            img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
        }
    }

    #endregion
    #region 声音控制

    public void PlayHitSomethingSound(AudioSource _sound)
    {
        // The previous source is stopped before being replaced, so one hit sound plays at a time.
        // _sound must be non-null because Play is called on it.
        if (hitSound != null)
            hitSound.Stop();

        hitSound = _sound;

        hitSound.Play();
    }

    public void PlayHitMissSomethingSound(AudioSource _sound)
    {
        if (hitMissSound != null)
            hitMissSound.Stop();

        hitMissSound = _sound;

        hitMissSound.Play();
    }

    public void StopLoopSound()
    {
        // Only the move and wall-slide states have looping sounds. The move state uses the
        // AudioManager's footSoundIndex, and StartLoopSound mirrors this choice.
        if(stateMachine.currentState == moveState)
            AudioManager.instance?.StopSFX(AudioManager.instance.footSoundIndex);
        else if(stateMachine.currentState == wallSlideState)
            AudioManager.instance?.StopSFX(18);
    }

    public void StartLoopSound()
    {
        if (stateMachine.currentState == moveState)
            AudioManager.instance?.PlaySFX(AudioManager.instance.footSoundIndex, null);
        else if (stateMachine.currentState == wallSlideState)
            AudioManager.instance?.PlaySFX(18, null);
    }

    #endregion
}
