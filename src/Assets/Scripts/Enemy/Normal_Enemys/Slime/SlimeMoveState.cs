/*
 * Drives a slime's walking state. While aggroed it chases along moveDirection at boosted speed.
 * Otherwise it patrols in its facing direction for a timed stretch. Every exit from this state
 * goes to idleState.
 */
using UnityEngine;

public class SlimeMoveState : SlimeGroundState
{
    public SlimeMoveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Slime _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {

    }

    public override void Enter()
    {
        base.Enter();
        if (!enemy.isInAggro)
        {
            // The patrol lasts 7.5 seconds. Aggroed entry leaves the timer alone because aggro
            // movement never reads it.
            stateTimer = 7.5f;
        }
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        // aggro
        if (enemy.isInAggro)
        {
            AggroStateUpdateLogic();
        }
        else
        {
            UnaggroStateUpdateLogic();
        }
    }
    private void AggroStateUpdateLogic()
    {
        // Stops here if the state machine has already left this state during this frame.
        if (stateMachine.currentState != enemy.moveState)
        {
            return;
        }
        // All of the condissions on the tops are used to return to the previous or other state
        if (enemy.busyForStunReturn)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
        if (enemy.busyForKnockBackReturn)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
        if (enemy.busyForFlipReturn)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
        if (enemy.busyForAttackReturn)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
        // Stops before a ledge, a wall or a step instead of walking into it.
        if (enemy.isAirAheaded || enemy.isWalled || enemy.isSteppedX)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
        // if the player is too close to the slime(back side)
        if(enemy.TooClose2Player()){
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
        // An available attack also ends the chase by switching to idle.
        if (enemy.canAttack)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        // Vertical velocity is kept so gravity still applies. For example, moveDirection -1,
        // moveSpeed 2 and multiplier 1.5 give x = -3.
        enemy.SetVelocity(enemy.moveDirection * enemy.moveSpeed * enemy.aggroStateSpeedMultiplier, rb.velocity.y);

    }


    private void UnaggroStateUpdateLogic()
    {
        if (stateMachine.currentState != enemy.moveState)
        {
            return;
        }

        enemy.SetVelocity(enemy.facingRight * enemy.moveSpeed, rb.velocity.y);

        // The idle switch comes on the first frame after the timer reaches zero or below.
        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
        }
        else
        {
            stateMachine.ChangeState(enemy.idleState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
}
