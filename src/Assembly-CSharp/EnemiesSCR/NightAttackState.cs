/*
 * Attack state of NightBorne: it marks the enemy as attacking, speeds up the animator on entry,
 * and goes back to idle once the attack animation reports its end.
 */
using UnityEngine;

public class NightAttackState : NightGroundState
{
    private NightBorne enemy;
    public NightAttackState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, NightBorne _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
        enemy = _enemy;
    }
    public override void Enter()
    {
        base.Enter();
        enemy.isAttacking = true;
        if (!enemy.player.isKilling && !enemy.enemyStats.isFrozen)
        {
            // Speed grows linearly with the number of improvements: 2 improvements of 0.25 on a
            // speed of 1 give 1.5. Both the boost and the reset in Exit are skipped while the
            // player is killing or the enemy is frozen.
            enemy.anim.speed = enemy.currentAttackSpeedImproveTimes * enemy.onceSpeedImproveValue + enemy.anim.speed;
        }
    }
    public override void Exit()
    {
        base.Exit();
        enemy.isAttacking = false;
        if (!enemy.player.isKilling && !enemy.enemyStats.isFrozen)
        {
            enemy.anim.speed = enemy.originalAnimSpeed;
        }
    }
    public override void Update()
    {
        base.Update();
        if (attackEndTriggerCalled)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }
    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        attackEndTriggerCalled = true;
    }
}
