using UnityEngine;

public class NecromancerSkillThreeState : EnemyState
{
    private Necromancer enemy;
    public NecromancerSkillThreeState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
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
        enemy.skillThreeReady = false;
        enemy.skillThreeTimer = enemy.skillThreeCooldown;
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
