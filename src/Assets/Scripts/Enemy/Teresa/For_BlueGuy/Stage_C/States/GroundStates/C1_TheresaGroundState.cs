/*
 * Ground base for Theresa's first C stage. Once enterSecondState is set, it does nothing. In aggro
 * it starts a ready skill when she is free; otherwise, detecting the player starts aggro.
 */
using UnityEngine;

public class C1_TheresaGroundState : EnemyState
{
    protected Theresa boss;

    public C1_TheresaGroundState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Theresa boss)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.boss = boss;
    }

    public override void Update()
    {
        base.Update();

        if (boss.enterSecondState)
            return;

        if (boss.isInAggro)
        {
            AggroStateUpdateLogic();
        }
        else if (boss.detectedPlayer)
        {
            boss.SetEnemyIntoAggro();
        }
    }

    private void AggroStateUpdateLogic()
    {
        // An attack, recovery or stun in progress blocks a new skill this frame.
        if (boss.isAttacking || boss.busyForAttackReturn || boss.busyForKnockBackReturn || boss.busyForStunReturn)
            return;

        // Skill two is checked first, so when both are ready skill two runs and skill one waits.
        if (boss.skillTwoReady)
        {
            stateMachine.ChangeState(boss.c1_SkillTwoState);
            return;
        }

        if (boss.skillOneReady)
        {
            stateMachine.ChangeState(boss.c1_SkillOneState);
        }
    }
}
