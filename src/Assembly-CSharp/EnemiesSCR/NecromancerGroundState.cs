/*
 * Shared ground logic for the Necromancer idle and move states. Outside aggro, detecting the
 * player starts the move state. In aggro, aggroStateTimer runs down only while the player is not
 * detected. Whenever the necromancer is not attacking or returning from an attack or knockback,
 * the front of skillQueue is popped and mapped to its skill state. Once the timer is used up,
 * aggro ends and it goes idle.
 */
using UnityEngine;

public class NecromancerGroundState : EnemyState
{
    private Necromancer enemy;
    public NecromancerGroundState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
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
        if (enemy.isInAggro)
        {
            AggroStateUpdateLogic();
            return;
        }
        UnaggroStateUpdateLogic();
    }
    private void UnaggroStateUpdateLogic()
    {
        if (enemy.detectedPlayer)
        {
            stateMachine.ChangeState(enemy.moveState);
            return;
        }
    }

    private void AggroStateUpdateLogic()
    {
        if (enemy.aggroStateTimer > 0)
        {
            if (!enemy.detectedPlayer)
            {
                enemy.aggroStateTimer -= Time.deltaTime;
            }
            if (!enemy.isAttacking && !enemy.busyForAttackReturn && !enemy.busyForKnockBackReturn)
            {
                if (enemy.skillQueue.Count > 0)
                {
                    int skill = enemy.skillQueue[0];
                    // The entry is removed before the switch, so each queued skill is used once. A
                    // value other than 1, 2 or 3 is dropped with no change of state.
                    enemy.skillQueue.RemoveAt(0);
                    if (skill == 1)
                    {
                        enemy.stateMachine.ChangeState(enemy.skillOneState);
                        return;
                    }
                    if (skill == 2)
                    {
                        enemy.stateMachine.ChangeState(enemy.skillTwoState);
                        return;
                    }
                    if (skill == 3)
                    {
                        enemy.stateMachine.ChangeState(enemy.skillThreeState);
                        return;
                    }
                }
            }
        }
        else
        {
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
