/*
 * A summoned elite enemy that copies scaled stats from a given EnemyStats and tracks the KuiLong
 * passed to SetupBlueFire. While it lives, every enemy listed at Start gets extra physical and
 * magical damage reduction, and Death removes that bonus. A successful counter or an ordinary hit
 * opens a timed window of higher avoidance and, 0.125 s later, switches to the fade-away state.
 * SetInVisible and SetVisible hide the fire and bring it back relative to the player or the boss,
 * and the state objects drive these calls. When the boss raises enemyDestory, the fire drains its
 * own health and reappears lined up beside the boss.
 */
using System;
using System.Collections;
using UnityEngine;


public class BlueFire : Enemy
{

    /// <summary>
    /// Set in SetupBlueFire and subscribed to in Start, so SetupBlueFire must run before Start.
    /// </summary>
    public KuiLong kuiLong;
    public float blueFireIdleDuration;

    public float fadeAwayDuration;
    /// <summary>
    /// Death passes this same value to RemoveModifier, so it should not change between Start and
    /// Death.
    /// </summary>
    public int perBlueFireReductionImprove;

    public Coroutine coroutine;
    /// <summary>
    /// Set only by DestoryBlueFire; it switches SetVisible and AdjustFacingDir to boss-relative
    /// placement.
    /// </summary>
    public bool need2Dead;
    /// <summary>
    /// Start overwrites this with 1.5, so any value assigned earlier is lost.
    /// </summary>
    public float blueFireDisplacementRate;

    /// <summary>
    /// Guards the avoidance modifier so it is added at most once per window; the timer below counts
    /// the window down in Update.
    /// </summary>
    public bool pmAvoidanceOn;
    public int fadeInDamageAvoidanceImprove;
    public float fadeInDamageAvoidanceImproveDuration;
    public float fadeInDamageAvoidanceImproveTimer;

    /// <summary>
    /// Non-null while a delayed fade-away is pending, so repeated hits cannot queue a second one.
    /// </summary>
    private Coroutine wait2FadeAwayCoroutine;

    public C_FadeInState c_FadeInState { get; private set; }
    public C_IdleState c_IdleState { get; private set; }
    public C_MoveState c_MoveState { get; private set; }
    public C_AttackState c_AttackState { get; private set; }
    public C_FadeAwayState c_FadeAwayState { get; private set; }
    public C_DeadState c_DeadState { get; private set; }
    public MeshRenderer meshRd { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        meshRd = GetComponentInChildren<MeshRenderer>();

        // Each state receives this instance twice, once as the base enemy and once as the fire,
        // along with the shared state machine and a name string.
        c_FadeInState = new C_FadeInState(this, stateMachine, "C_FadeIn", this);
        c_IdleState = new C_IdleState(this, stateMachine, "C_Idle", this);
        c_MoveState = new C_MoveState(this, stateMachine, "C_Move", this);
        c_AttackState = new C_AttackState(this, stateMachine, "C_Attack", this);
        c_FadeAwayState = new C_FadeAwayState(this, stateMachine, "C_FadeAway", this);
        c_DeadState = new C_DeadState(this, stateMachine, "C_Dead", this);
    }

    protected override void Start()
    {
        base.Start();
        // Assigned after base.Start, so it replaces whatever the base sets.
        enemyType = EnemyType.Elite;


        stateMachine.Initialize(c_FadeInState);

        IgnorePlayerCollision();

        // Runs in Start, so it uses the value given to SetupBlueFire.
        IncreasePMReduction();

        need2Dead = false;
        blueFireDisplacementRate = 1.5f;
        kuiLong.enemyDestory += DestoryBlueFire;

    }

    protected override void Update()
    {
        base.Update();

        FlipController();

        PMDamageAvoidanceController();
    }

    /// <summary>
    /// Scales four stats by _rate and rounds each up; for example, damage 33 at rate 0.5 gives
    /// 16.5, which becomes 17. The crit and reduction stats get fixed values instead.
    /// </summary>
    public void SetupBlueFire(EnemyStats _stats, float _rate, KuiLong _boss, int _perBlueFireReductionImprove)
    {

        int scaledValue = 0;

        scaledValue = (int)Math.Ceiling(_stats.damage.GetValue() * _rate);
        stats.damage.SetDefaultValue(scaledValue);


        scaledValue = (int)Math.Ceiling(_stats.maxHealth.GetValue() * _rate);
        stats.maxHealth.SetDefaultValue(scaledValue);

        scaledValue = (int)Math.Ceiling(_stats.defense.GetValue() * _rate);
        stats.defense.SetDefaultValue(scaledValue);
        scaledValue = (int)Math.Ceiling(_stats.magicResistance.GetValue() * _rate);
        stats.magicResistance.SetDefaultValue(scaledValue);


        stats.criticalChance.SetDefaultValue(20);
        stats.criticalPower.SetDefaultValue(50);

        stats.physicalDamageReduction.SetDefaultValue(20);
        stats.magicalDamageReduction.SetDefaultValue(20);

        // Must follow the maxHealth assignment so the fire starts at its new full health.
        stats.currentHealth = stats.maxHealth.GetValue();



        kuiLong = _boss;
        perBlueFireReductionImprove = _perBlueFireReductionImprove;
    }

    /// <summary>
    /// When the fire is grounded and faces a drop, a wall or isSteppedX, it fades away instead of
    /// walking on. The state check keeps it from re-entering a fade-away already running.
    /// </summary>
    protected override void FlipController()
    {
        base.FlipController();


        if (isGrounded)
        {
            if (isAirAheaded || isWalled || isSteppedX)
            {
                if (stateMachine.currentState != c_FadeAwayState)
                    stateMachine.ChangeState(c_FadeAwayState);
            }
        }

    }

    /// <summary>
    /// Counts the window down each frame; once the timer is at or below zero, it clears the flag
    /// and removes the avoidance modifiers.
    /// </summary>
    private void PMDamageAvoidanceController()
    {
        if (fadeInDamageAvoidanceImproveTimer > 0)
        {
            fadeInDamageAvoidanceImproveTimer -= Time.deltaTime;
        }
        else
        {
            pmAvoidanceOn = false;
            CancelPMDamgeImprove();
        }
    }

    /// <summary>
    /// Returns the base result whether or not the fire is dead. Only a living fire starts or
    /// refreshes the window and schedules a fade-away.
    /// </summary>
    public override bool isPlayerCounterSuccessful()
    {
        if (base.isPlayerCounterSuccessful())
        {
            if (!stats.isDead)
            {
                if (!pmAvoidanceOn)
                {
                    pmAvoidanceOn = true;
                    OnPMDamageAvoidanceImprove();
                }
                fadeInDamageAvoidanceImproveTimer = fadeInDamageAvoidanceImproveDuration;

                if (wait2FadeAwayCoroutine == null)
                {
                    wait2FadeAwayCoroutine = StartCoroutine(Wait2FadeAway());
                }
            }
            return true;

        }

        return false;
    }

    /// <summary>
    /// A fire that dies while faded away must first be made visible and enter fade-in; otherwise it
    /// goes straight to the dead state.
    /// </summary>
    public override void Death()
    {
        base.Death();
        DecreasePMReduction();

        if (stateMachine.currentState == c_FadeAwayState)
        {
            SetVisible();
            stateMachine.ChangeState(c_FadeInState);
        }
        else
            stateMachine.ChangeState(c_DeadState);

        // The sound plays only if it is not already playing, so overlapping deaths do not restart
        // it.
        if (!deadSound.isPlaying)
            PlaySFX(deadSound, deadSound.pitch);

    }

    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {

        base.AbstructControl(_damageType, _transform, _pastTransform);

        switch (_damageType)
        {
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

    /// <summary>
    /// Unlike a counter, a regular hit only starts a window when none is active, so hits during the
    /// window do not extend the timer.
    /// </summary>
    public override void RegularDamage(Transform _transform)
    {
        base.RegularDamage(_transform);

        if (!stats.isDead && !pmAvoidanceOn)
        {
            if (!pmAvoidanceOn)
            {
                pmAvoidanceOn = true;
                OnPMDamageAvoidanceImprove();
            }
            fadeInDamageAvoidanceImproveTimer = fadeInDamageAvoidanceImproveDuration;

            if (wait2FadeAwayCoroutine == null)
            {
                wait2FadeAwayCoroutine = StartCoroutine(Wait2FadeAway());
            }

            return;
        }
    }

    /// <summary>
    /// Null entries in the enemy list are skipped.
    /// </summary>
    void IncreasePMReduction()
    {
        if (EnemyManager.instance.currentEnemies.Count > 0)
        {
            foreach (var item in EnemyManager.instance.currentEnemies)
            {
                if (item != null)
                {
                    item.stats.physicalDamageReduction.AddModifier(perBlueFireReductionImprove);
                    item.stats.magicalDamageReduction.AddModifier(perBlueFireReductionImprove);
                }
            }
        }
    }

    void DecreasePMReduction()
    {
        if (EnemyManager.instance.currentEnemies.Count > 0)
        {
            foreach (var item in EnemyManager.instance.currentEnemies)
            {
                if (item != null)
                {
                    item.stats.physicalDamageReduction.RemoveModifier(perBlueFireReductionImprove);
                    item.stats.magicalDamageReduction.RemoveModifier(perBlueFireReductionImprove);
                }
            }
        }
    }

    public void OnPMDamageAvoidanceImprove()
    {
        stats.physicsAvoidance.AddModifier(fadeInDamageAvoidanceImprove);
        stats.magicAvoidance.AddModifier(fadeInDamageAvoidanceImprove);
    }

    public void CancelPMDamgeImprove()
    {
        stats.physicsAvoidance.RemoveModifier(fadeInDamageAvoidanceImprove);
        stats.magicAvoidance.RemoveModifier(fadeInDamageAvoidanceImprove);
    }

    /// <summary>
    /// Makes the body kinematic with no gravity, disables the collider and parks the fire 150 units
    /// below the player, out of play.
    /// </summary>
    public void SetInVisible()
    {
        ThingsFallDown();

        rb.isKinematic = true;
        rb.gravityScale = 0;

        capsuleCollider.enabled = false;
        transform.position = new Vector3(player.transform.position.x, player.transform.position.y - 150, player.transform.position.z);
    }

    /// <summary>
    /// Restores physics, then places the fire by case. For example, with boss x = 10, boss
    /// facingRight = 1, rate 1.5 and blueFireLineIn = 0, the fire goes to x = 11.5; the increment
    /// sends the next fire to 13.
    /// </summary>
    public void SetVisible()
    {
        rb.isKinematic = false;
        rb.gravityScale = originalGravity;

        capsuleCollider.enabled = true;



        if (need2Dead)
        {
            AdjustFacingDir();
            transform.position = new Vector3(kuiLong.transform.position.x + kuiLong.facingRight * blueFireDisplacementRate * (kuiLong.blueFireLineIn + 1), kuiLong.transform.position.y, kuiLong.transform.position.z);
            kuiLong.blueFireLineIn++;
        }
        else if (enemyStats.isDead)
        {
            AdjustFacingDir();
            transform.position = new Vector3(player.transform.position.x + player.facingRight * blueFireDisplacementRate, player.transform.position.y, player.transform.position.z);
        }


        else
        {
            AdjustFacingDir();
            transform.position = new Vector3(player.transform.position.x - player.facingRight * blueFireDisplacementRate, player.transform.position.y, player.transform.position.z);
        }

    }

    /// <summary>
    /// A positive product of the two facing values means both face the same way. The boss and dead
    /// cases flip when they match, and the living case flips when they differ.
    /// </summary>
    private void AdjustFacingDir()
    {
        if (need2Dead)
        {
            if (facingRight * kuiLong.facingRight > 0)
                Flip();

        }
        else if (enemyStats.isDead)
        {
            if ((facingRight * player.facingRight > 0))
                Flip();
        }
        else if ((facingRight * player.facingRight < 0))
        {
            Flip();
        }
    }

    /// <summary>
    /// Handler for the boss's enemyDestory event. It makes the fire invincible, clears and disables
    /// ailments, then removes a full max health.
    /// </summary>
    private void DestoryBlueFire()
    {
        canFlip = false;
        need2Dead = true;
        stats.invincibleState = true;
        stats.FreeOfAllAilments(true);
        stats.canFrozen = false;
        stats.canThundered = false;
        stats.canFired = false;

        stats.DecreaseHealthBy(stats.maxHealth.GetValue());

        // A fire that is already faded away waits in BlueFireFadeIn; otherwise fade-away starts
        // first.
        if (stateMachine.currentState == c_FadeAwayState)
        {
            coroutine = StartCoroutine(BlueFireFadeIn());
        }
        else
        {
            stateMachine.ChangeState(c_FadeAwayState);
        }


    }


    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The delegate is checked before the handler is removed from it.
        if (kuiLong.enemyDestory != null)
        {
            kuiLong.enemyDestory -= DestoryBlueFire;
        }

    }


    /// <summary>
    /// Polls once per frame until the boss allows fade-in. It then marks the fire dead, and
    /// SetVisible, with need2Dead set, places it in the boss's line.
    /// </summary>
    public IEnumerator BlueFireFadeIn()
    {

        while (!kuiLong.blueFireCanFadeIn)
        {
            yield return null;
        }

        stats.isDead = true;
        SetVisible();
        stateMachine.ChangeState(c_FadeInState);
    }

    public IEnumerator Wait2FadeAway()
    {
        yield return new WaitForSeconds(0.125f);
        stateMachine.ChangeState(c_FadeAwayState);
        // Clearing the handle lets a later hit schedule a new fade-away.
        wait2FadeAwayCoroutine = null;
    }

    /// <summary>
    /// Rotates 180 degrees about y over 0.225 s. The call is ignored while a flip coroutine is
    /// still stored, and onFLipped fires only when a rotation actually starts.
    /// </summary>
    public override void Flip()
    {
        Quaternion targetRotation = Quaternion.Euler(0, transform.eulerAngles.y + 180, 0);

        if (flipCoroutine == null)
        {
            if (onFLipped != null) onFLipped();
            flipCoroutine = StartCoroutine(SmoothRotate(targetRotation, 0.225f));
        }

    }
}
