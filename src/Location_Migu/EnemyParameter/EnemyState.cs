/*
 * Base for enemy AI states. Enter clears the end-of-animation flags, sets the state's animator
 * bool and caches the enemy's Rigidbody2D and collider. Update refreshes the enemy's wall, ground,
 * player and attack sensor flags and its animator velocities each frame, and Exit clears the bool.
 * Subclasses extend these methods and react to AnimationFinishTrigger, which the enemy forwards
 * from animation events.
 */
using UnityEngine;



public class EnemyState
{
    protected EnemyStateMachine stateMachine;
    protected Enemy enemyBase;

    protected Rigidbody2D rb;
    protected CapsuleCollider2D capsuleCollider;

    public bool skillEndTriggerCalled;
    protected bool attackEndTriggerCalled;
    protected bool deadEndTriggerCalled;
    protected bool reviveEndTriggerCalled;

    private string animBoolName;
    protected float stateTimer;
    protected float originalXSpeed;

    public EnemyState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName)
    {
        enemyBase = _enemyBase;
        stateMachine = _stateMachine;
        animBoolName = _animBoolName;
    }

    public virtual void Update()
    {
        enemyBase.isWalled = enemyBase.isWalledDetected();
        enemyBase.isCeilinged = enemyBase.isCeilingedDetected();
        enemyBase.isSteppedX = enemyBase.isSteppedXDetected();
        enemyBase.isSteppedY = enemyBase.isSteppedYDetected();

        // Standing on a step counts as grounded.
        enemyBase.isGrounded = enemyBase.isGroundedDetected() || enemyBase.isSteppedY;
        enemyBase.isAirAheaded = enemyBase.isAirAheadedDetected();
        enemyBase.detectedPlayer = enemyBase.isPlayerDetected();
        enemyBase.canAttack = enemyBase.canAttackPlayer();
        enemyBase.anim.SetFloat("yVelocity", rb.velocity.y);
        enemyBase.anim.SetFloat("xVelocity", rb.velocity.x);
    }

    public virtual void Enter()
    {
        // These are reset on every entry so a trigger from an earlier visit cannot end the state
        // at once.
        skillEndTriggerCalled = false;
        attackEndTriggerCalled = false;
        deadEndTriggerCalled = false;
        reviveEndTriggerCalled = false;

        enemyBase.anim.SetBool(animBoolName, true);

        // rb is cached only here, so Update relies on Enter having run first, which the state
        // machine ensures.
        rb = enemyBase.rb;
        capsuleCollider = enemyBase.capsuleCollider;
    }

    public virtual void Exit()
    {
        enemyBase.anim.SetBool(animBoolName, false);
    }

    public virtual void AnimationFinishTrigger()
    {

    }
}
