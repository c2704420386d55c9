/*
 * Idle behaviour for the KuiLong boss: it stops the boss horizontally and then, each frame, puts
 * the boss into aggro once the player is detected or, when already in aggro, switches to the skill
 * state as soon as the skill is flagged ready.
 */
using UnityEngine;

public class A_IdleState : EnemyState
{
    private KuiLong boss;
    public A_IdleState(Enemy _bossBase, EnemyStateMachine _stateMachine, string animBoolName, KuiLong _boss) : base(_bossBase, _stateMachine, animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
        stateTimer = boss.a_SkillCooldown;
        // Only horizontal speed is zeroed; the current vertical velocity is kept so gravity still
        // acts.
        boss.SetVelocity(0, rb.velocity.y);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        if (boss.isInAggro)
        {
            if (boss.a_SkillReady)
                stateMachine.ChangeState(boss.a_skillState);
        }
        else
        {
            if (boss.detectedPlayer)
            {
                boss.SetEnemyIntoAggro();
            }
        }
    }
}
