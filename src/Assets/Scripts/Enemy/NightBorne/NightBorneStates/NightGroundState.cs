/*
 * Shared base for NightBorne's idle and move states. On entry, a detected player triggers aggro.
 * Each update sends a calm enemy that sees the player into move; in aggro it counts the aggro
 * timer down, launches an attack when one is ready, and drops back to a calm idle when the timer
 * runs out. Subclasses run this Update first and their own logic after it.
 */
using UnityEngine;

public class NightGroundState : EnemyState
{
    private NightBorne enemy;
    public NightGroundState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, NightBorne _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();

        if (enemy.detectedPlayer == true)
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

        // 如果敌人在激怒状态
        if (enemy.isInAggro)
        {
            AggroStateUpdateLogic();
        }
        // 如果敌人不在激怒状态
        else
        {
            UnaggroStateUpdateLogic();
        }
    }

    private void UnaggroStateUpdateLogic()
    {
        if (enemy.detectedPlayer == true)
        {
            // 进入 Move
            stateMachine.ChangeState(enemy.moveState);
            return;
        }
    }

    private void AggroStateUpdateLogic()
    {
        // 进行计时
        if (enemy.aggroStateTimer > 0)
        {
            // The aggro timer only counts down while the player is out of sight; seeing the player
            // again holds it.
            if (enemy.detectedPlayer == false)
            {
                enemy.aggroStateTimer -= Time.deltaTime;
            }

            // 如果攻击冷却时间完毕 进入 攻击状态
            if (enemy.canAttack && !enemy.isAttacking && !enemy.busyForAttackReturn && !enemy.busyForKnockBackReturn)
            {
                // An attack starts only when canAttack is true and the enemy is not already
                // attacking or waiting on an attack or knockback return.
                stateMachine.ChangeState(enemy.attackState);
                return;
            }
        }
        else
        {
            // Aggro is cleared before the switch, so idle's Enter sets its calm four-second timer.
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
