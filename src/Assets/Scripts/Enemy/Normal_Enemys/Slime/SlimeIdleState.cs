/*
 * Holds a slime in place between moves. Update runs the shared ground logic first and then its own
 * checks, so both may ask for a state change in the same frame. In aggro, it moves once nothing
 * blocks it. Outside aggro, it waits about 4 seconds and then starts moving if grounded.
 */
using UnityEngine;

public class SlimeIdleState : SlimeGroundState
{
    public SlimeIdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Slime _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {

    }

    public override void Enter()
    {
        base.Enter();
        if (!enemy.isInAggro)
        {
            // The wait is set only outside aggro; an aggro entry keeps whatever stateTimer already
            // holds.
            stateTimer = 4;
        }

        if (!enemy.isGenerating)
        {
            // Stops horizontal motion but keeps vertical speed. This is skipped for a freshly
            // launched slime so its launch is not cancelled.
            enemy.SetVelocity(0, rb.velocity.y);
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
        // Moves only when no busy flag is set, no attack is ready, the way ahead has no ledge,
        // wall or step, the player is not too close and the slime is grounded.
        if (!enemy.busyForStunReturn && !enemy.busyForKnockBackReturn && !enemy.busyForFlipReturn && !enemy.busyForAttackReturn
                    && !enemy.canAttack && !enemy.isAirAheaded && !enemy.isWalled && !enemy.isSteppedX
                    && !enemy.TooClose2Player() && enemy.isGrounded)
        {
            stateMachine.ChangeState(enemy.moveState);

            return;
        }
    }

    private void UnaggroStateUpdateLogic()
    {
        // Skips the rest if the base Update already changed state this frame.
        if (stateMachine.currentState != enemy.idleState)
        {
            return;
        }
        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
        }
        else
        {
            // If the timer has run out while the slime is airborne, this check repeats each frame
            // until it lands.
            if (enemy.isGrounded)
            {
                stateMachine.ChangeState(enemy.moveState);
                return;
            }
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
}
