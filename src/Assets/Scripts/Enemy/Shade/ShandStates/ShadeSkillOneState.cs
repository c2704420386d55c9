/*
 * Runs one Shade skill: isAttacking stays true for the whole state, and once the animation signals
 * its end, the next update returns Shade to idle.
 */
using UnityEngine;

public class ShadeSkillOneState : EnemyState
{
    private Shade elite;

    // 构造函数
    public ShadeSkillOneState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Shade elite)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.elite = elite;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        // Update polls this flag, so the state change happens on the next update and not inside
        // the animation event.
        skillEndTriggerCalled = true;
    }

    public override void Enter()
    {
        // 保留预设逻辑
        base.Enter();

        // 开始攻击
        elite.isAttacking = true;
    }

    public override void Exit()
    {
        // 保留预设逻辑
        base.Exit();

        // 结束攻击
        elite.isAttacking = false;
    }

    public override void Update()
    {
        // 保留预设逻辑
        base.Update();

        // 技能结束
        if (skillEndTriggerCalled)
        {
            elite.stateMachine.ChangeState(elite.idleState);
            return;
        }
    }
}
