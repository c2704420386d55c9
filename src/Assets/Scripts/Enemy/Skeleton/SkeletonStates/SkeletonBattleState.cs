/*
 * Shared battle logic for the skeleton states. Entering calls SetEnemyIntoAggro. The aggro timer
 * drains only while the player is out of sight, a free attack chance switches to attack, and an
 * empty timer ends aggro.
 */
using UnityEngine;

public class SkeletonBattleState : EnemyState
{
    private Skeleton enemy;
    public SkeletonBattleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Skeleton _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        enemy.SetEnemyIntoAggro();
    }

    public override void Update()
    {
        base.Update();

        if (enemy.aggroStateTimer > 0)
        {
            if (!enemy.detectedPlayer)
            {
                // Example: with 2 seconds left and the player unseen at 60 frames per second,
                // about 120 frames bring the timer to zero.
                enemy.aggroStateTimer -= Time.deltaTime;
            }

            if (enemy.canAttack && !enemy.isAttacking && !enemy.busyForAttackReturn && !enemy.busyForKnockBackReturn)
            {
                stateMachine.ChangeState(enemy.battleAttackState);
                return;
            }
        }
        else
        {
            // Cleared before going idle, because idle sends the skeleton straight back to battle
            // while isInAggro stays true.
            enemy.isInAggro = false;
            stateMachine.ChangeState(enemy.idleState);
        }
    }
}
