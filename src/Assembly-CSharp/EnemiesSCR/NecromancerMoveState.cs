/*
 * Move state of the Necromancer, built on the ground state, whose Update runs first. Outside aggro
 * it walks in its facing direction for three seconds and then idles. In aggro it falls back to
 * idle when it is busy, blocked by air, a wall or a step, too close to the player, or able to
 * attack. Otherwise it chases along moveDirection at moveSpeed times aggroStateSpeedMultiplier.
 */
using UnityEngine;

public class NecromancerMoveState : NecromancerGroundState
{
    private Necromancer enemy;
    public NecromancerMoveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
        enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        if (!enemy.isInAggro)
        {
            stateTimer = 3f;
        }
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();
        if (enemy.isInAggro)
        {
            AggroStateUpdateLogic();
            return;
        }
        UnaggroStateUpdateLogic();
    }

    private void AggroStateUpdateLogic()
    {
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
        // While an attack runs, the state neither moves nor changes, so velocity stays as it was.
        if (enemy.isAttacking)
        {
            return;
        }
        if (enemy.isAirAheaded || enemy.isWalled || enemy.isSteppedX)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        if (enemy.TooClose2Player())
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        if (enemy.canAttack)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
        // Vertical speed is kept so gravity still acts: moveDirection -1, moveSpeed 2 and
        // multiplier 1.5 give -3 horizontally.
        enemy.SetVelocity(enemy.moveDirection * enemy.moveSpeed * enemy.aggroStateSpeedMultiplier, rb.velocity.y);
    }

    private void UnaggroStateUpdateLogic()
    {
        // Skips the walk if base.Update has already switched state this frame.
        if (stateMachine.currentState != enemy.moveState)
        {
            return;
        }
        enemy.SetVelocity(enemy.facingRight * enemy.moveSpeed, rb.velocity.y);
        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
            return;
        }
        stateMachine.ChangeState(enemy.idleState);
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
}
