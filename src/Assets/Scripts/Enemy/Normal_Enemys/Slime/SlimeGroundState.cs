/*
 * Holds the grounded decision logic shared by slime states. On Enter, a detected player starts
 * aggro. Each Update picks between the unaggro and the aggro logic. Outside aggro, seeing the
 * player switches to moving. In aggro, the slime attacks when it is free to, and ends aggro once
 * aggroStateTimer runs out.
 */
using UnityEngine;

public class SlimeGroundState : EnemyState
{
    protected Slime enemy;
    public SlimeGroundState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Slime _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();

        if (enemy.detectedPlayer)
        {
            enemy.SetEnemyIntoAggro();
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

    private void UnaggroStateUpdateLogic()
    {
        // find player more
        if (enemy.detectedPlayer)
        {
            // Outside aggro, detection only starts the move state; it does not set aggro here.
            stateMachine.ChangeState(enemy.moveState);
            return;
        }

    }

    // situatioin variables lead to the fact that these methods slightly different a lilltle bit
    private void AggroStateUpdateLogic()
    {
        if (enemy.aggroStateTimer > 0)
        {
            if (!enemy.detectedPlayer)
            {
                // The timer drains only while the player is out of detection, so it counts the
                // time since the player was last seen.
                enemy.aggroStateTimer -= Time.deltaTime;
                
            }

            // Any busy-return flag or an attack in progress blocks a new attack.
            if (enemy.canAttack && !enemy.isAttacking
                    && !enemy.busyForAttackReturn && !enemy.busyForKnockBackReturn)
            {
                stateMachine.ChangeState(enemy.attackState);
                return;
            }
            
        }
        else
        {
            // The aggro flag is cleared before the switch to idle, so the idle state's Enter takes
            // the unaggro path.
            enemy.isInAggro = false;
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
}
