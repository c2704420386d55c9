using UnityEngine;

public class NecromancerSkillOneState : EnemyState
{
    private Necromancer enemy;
    public NecromancerSkillOneState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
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
        enemy.skillOneReady = false;
        enemy.skillOneTimer = enemy.skillOneCooldown;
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
