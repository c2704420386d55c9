/*
 * Base for the necromancer skill states. Enter marks the caster as attacking and stops it, and
 * Exit clears the flag. Once the animation's finish trigger sets skillEndTriggerCalled, the next
 * Update returns to idle. Subclasses add only their cooldown reset in Exit.
 */
using UnityEngine;

/// <summary>
/// 死灵法师三个技能状态的共同部分：施法时站定，技能动画结束回到待机
/// </summary>
public class NecromancerSkillState : EnemyState
{
    protected Necromancer enemy;
    public NecromancerSkillState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        enemy.isAttacking = true;
        enemy.SetVelocity(0, 0);
    }

    public override void Exit()
    {
        base.Exit();
        enemy.isAttacking = false;
    }

    public override void Update()
    {
        base.Update();
        if (skillEndTriggerCalled)
        {
            stateMachine.ChangeState(enemy.idleState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        skillEndTriggerCalled = true;
    }
}
