/*
 * Runs a slime enemy: its state setup, its reaction to each damage type, counter-attack handling
 * and the launch of newly spawned slimes. A slime marked as split destroys itself in Update once
 * its children list is empty, and first removes itself from its parent's list. Damage goes through
 * AbstructControl to one handler per damage type. Most handlers put a living slime into aggro and
 * idle unless it is already stunned. Past damage and a successful player counter stun it instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Slime : Enemy
{
    [Header("Slime Relationship info")]
    public bool isSplited;
    /// <summary>
    /// Parent of a split slime. SlimeExistController removes this slime from the parent's children
    /// list when it is destroyed.
    /// </summary>
    public Slime parent;
    /// <summary>
    /// Must not be null for a split slime, since SlimeExistController reads its Count every frame.
    /// </summary>
    public List<Slime> children;

    [Header("Smlie Generate info")]
    public bool isGenerating;
    public SlimeSize slimeSize;
    public Transform generatingTransform;

    public GameObject smallSlimePrefab;
    public int smallGenerateAmount;
    public Vector2 smallGeneratePower;

    public GameObject mediumSlimePrefab;
    public int mediumGenerateAmount;
    public Vector2 mediumGeneratePower;

    #region States
    public SlimeIdleState idleState { get; private set; }
    public SlimeMoveState moveState { get; private set; }
    public SlimeAttackState attackState { get; private set; }
    public SlimeStunState stunState { get; private set; }
    public SlimeDeadState deadState { get; private set; }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        // Every state shares this slime's stateMachine, and the slime is passed both as the base
        // Enemy and as the typed Slime.
        idleState = new SlimeIdleState(this, stateMachine, "Idle", this);
        moveState = new SlimeMoveState(this, stateMachine, "Move", this);
        attackState = new SlimeAttackState(this, stateMachine, "Attack", this);
        stunState = new SlimeStunState(this, stateMachine, "Stun", this);
        deadState = new SlimeDeadState(this, stateMachine, "Dead", this);
    }

    protected override void Start()
    {
        base.Start();

        enemyType = EnemyType.Minion;
        // The state machine is started in Start, after Awake has built the states.
        stateMachine.Initialize(idleState);

        if (slimeSize == SlimeSize.Small)
        {
            // Only small slimes stop colliding with the player.
            IgnorePlayerCollision();
        }
    }

    protected override void Update()
    {
        base.Update();
        // Runs before FlipController, so a slime destroyed here still finishes this frame's
        // update.
        SlimeExistController();
        FlipController();
    }

    /// <summary>
    /// Slimes that are not split are left alone. A split slime with zero children unlinks itself
    /// from its parent, if it has one, and destroys its GameObject.
    /// </summary>
    private void SlimeExistController()
    {
        if (!isSplited)
        {
            return;
        }
        // isSplited
        if (children.Count < 1)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            Destroy(gameObject);
        }
    }

    protected override void FlipController()
    {
        base.FlipController();
        // Outside aggro, a grounded slime turns around at a ledge, a wall or a step.
        if (isGrounded && !isInAggro)
        {
            if (isAirAheaded || isWalled || isSteppedX){
                Flip();
            }
        }
    }

    #region Interface Implements

    public override void Death()
    {

        // Closed before base.Death runs, so no counter stays open on a dead slime.
        CloseCounterAttackWindow();
        base.Death();
        stateMachine.ChangeState(deadState);
    }

    public override void Revive()
    {
        base.Revive();
    }

    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        // The window closes even when the slime is already dead, because this runs before the
        // isDead check.
        CloseCounterAttackWindow();

        if (stats.isDead)
        {
            return;
        }
        base.AbstructControl(_damageType, _transform, _pastTransform);

        switch (_damageType)
        {
            case DamageType.Regular:
                RegularDamage(_transform);
                // Return and break act the same here, since nothing follows the switch.
                return;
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

        }
    }

    public override void RegularDamage(Transform _transform)
    {
        base.RegularDamage(_transform);
        if (stats.isDead)
        {
            return;
        }
        
        // A regular hit on a frozen slime clears all its ailments, then takes away health equal to
        // its full max health.
        if(stats.isFrozen){
            stats.FreeOfAllAilments(true);
            stats.DecreaseHealthBy(stats.maxHealth.GetValue());
        }

        // if attacked by palyer, but the enemy is not stunned or being pasted out
        if (stateMachine.currentState!=stunState)
        {
            SetEnemyIntoAggro();
            stateMachine.ChangeState(idleState);
        }
    }

    public override void PastDamage(Transform _playerTransform, Transform _pastTransform)
    {
        base.PastDamage(_playerTransform, _pastTransform);
        if (stats.isDead)
        {
            return;
        }
        SetEnemyIntoAggro();
        stateMachine.ChangeState(stunState);
    }

    public override void SwordFlyDamage(Transform _transform)
    {
        base.SwordFlyDamage(_transform);
        // The aggro decision is put off until the animator speed is nonzero again.
        StartCoroutine(Wait2BattleIdel());
    }

    public override void FrozenDamage()
    {
        base.FrozenDamage();
        if (stats.isDead)
        {
            return;
        }
        // if attacked by palyer, but the enemy is not stunned or being pasted out
        if (stateMachine.currentState!=stunState)
        {
            SetEnemyIntoAggro();
            stateMachine.ChangeState(idleState);
        }
    }

    public override void ThunderDamage(Transform _transform)
    {
        base.ThunderDamage(_transform);
        if (stats.isDead)
        {
            return;
        }

        // if attacked by palyer, but the enemy is not stunned or being pasted out
        if (stateMachine.currentState!=stunState)
        {
            SetEnemyIntoAggro();
            stateMachine.ChangeState(idleState);
        }
    }

    public override void FiredDamage(Transform _transform)
    {
        base.FiredDamage(_transform);
        if (stats.isDead)
        {
            return;
        }

        // if attacked by palyer, but the enemy is not stunned or being pasted out
        if (stateMachine.currentState!=stunState)
        {
            SetEnemyIntoAggro();
            stateMachine.ChangeState(idleState);
        }
    }


    /// <summary>
    /// Waits one frame at a time while the animator speed is 0. Afterwards it sets aggro only if
    /// the slime is alive and not stunned.
    /// </summary>
    IEnumerator Wait2BattleIdel()
    {
        while(anim.speed==0)
        {
            yield return null;
        }
        if(!stats.isDead && stateMachine.currentState!=stunState)// if no dead, stunState
        SetEnemyIntoAggro();
    }

    /// <summary>
    /// Alpha drops by deltaTime times colorLosingSpeed each frame until it is at or below 0.05,
    /// then snaps to 0. For example, from 1 with speed 2 at 60 fps, each frame takes about 0.033,
    /// so the fade lasts about 29 frames.
    /// </summary>
    public override IEnumerator FadeOut()
    {
        while (currentAlphaFadeOut > 0.05f)
        {
            currentAlphaFadeOut -= (Time.deltaTime * colorLosingSpeed);
            spriteRenderer.color = new Color(
                spriteRenderer.color.r,
                spriteRenderer.color.g,
                spriteRenderer.color.b,
                currentAlphaFadeOut);
            yield return null;
        }

        spriteRenderer.color = new Color(
            spriteRenderer.color.r,
            spriteRenderer.color.g,
            spriteRenderer.color.b,
            0);
        currentAlphaFadeOut = 0;
    }

    #endregion

    #region Enemy Features

    #region Counter Attack Features

    /// <summary>
    /// Returns the base result either way. A successful counter stuns the slime only if it is still
    /// alive.
    /// </summary>
    public override bool isPlayerCounterSuccessful()
    {
        // if the counter succeeds and the enemy is still alive, it turns to stunState
        if (base.isPlayerCounterSuccessful())
        {
            if (!stats.isDead)
            {
                stateMachine.ChangeState(stunState);
            }
            
            return true;
        }
        return false;
    }

    #endregion

    public void InitialMediumVelocity(int indicator)
    {
        // isGenerating makes SlimeIdleState.Enter keep this launch velocity instead of zeroing x.
        isGenerating = true;
        // An even indicator launches right and an odd one launches left; y is always up. For
        // example, indicator 3 gives direction (-1, 1).
        Vector2 direction = new Vector2(indicator % 2 == 0 ? 1 : -1, 1);
        // The random x is drawn between 3 and mediumGeneratePower.x, and the random y between 5
        // and mediumGeneratePower.y. Each is multiplied by its direction component, so a roll of
        // (4, 6) with indicator 2 gives velocity (4, 6).
        Vector2 power = new Vector2(Random.Range(3, mediumGeneratePower.x), Random.Range(5, mediumGeneratePower.y));
        rb.velocity = direction * power;
        SetEnemyIntoAggro();
    }

    public void InitialSmallVelocity(int indicator)
    {
        isGenerating = true;
        Vector2 direction = new Vector2(indicator % 2 == 0 ? 1 : -1, 1);
        // Works like the medium launch, but uses smallGeneratePower for the upper bounds.
        Vector2 power = new Vector2(Random.Range(3, smallGeneratePower.x), Random.Range(5, smallGeneratePower.y));
        rb.velocity = direction * power;
        SetEnemyIntoAggro();
    }

    #endregion

    #region Gizmos

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }

    #endregion
}
