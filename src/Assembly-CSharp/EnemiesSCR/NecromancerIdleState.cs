/*
 * Idle state of the Necromancer, built on the ground state, whose Update runs first. On entry it
 * stops all motion, and outside aggro it waits four seconds before walking again. In aggro it
 * stays put while any busy flag or attack is active. It switches to move only when it cannot
 * attack yet, nothing blocks the way, the player is not too close and it is grounded.
 */
using UnityEngine;

public class NecromancerIdleState : NecromancerGroundState
{
    private Necromancer enemy;
    public NecromancerIdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName,_enemy)
    {
        enemy = _enemy;
    }
    public override void Enter()
    {
        base.Enter();
        if (!enemy.isInAggro)
        {
            // The wait is reset only outside aggro; in aggro this state does not use the timer.
            stateTimer = 4f;
        }
        enemy.SetVelocity(0, 0);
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
            return;
        }
        if (enemy.busyForKnockBackReturn)
        {
            return;
        }
        if (enemy.busyForFlipReturn)
        {
            return;
        }
        if (enemy.busyForAttackReturn)
        {
            return;
        }
        if (enemy.isAttacking)
        {
            return;
        }
        if (!enemy.canAttack && !enemy.isAirAheaded && !enemy.isWalled && !enemy.isSteppedX && !enemy.TooClose2Player() && enemy.isGrounded)
        {
            stateMachine.ChangeState(enemy.moveState);
            return;
        }
    }

    private void UnaggroStateUpdateLogic()
    {
        // Skips the countdown if the ground logic in base.Update has already switched state this
        // frame.
        if (stateMachine.currentState != enemy.idleState)
        {
            return;
        }
        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
            return;
        }
        if (enemy.isGrounded)
        {
            stateMachine.ChangeState(enemy.moveState);
            return;
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
}
