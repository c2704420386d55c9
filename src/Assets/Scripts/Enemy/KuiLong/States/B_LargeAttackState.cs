/*
 * Runs the large attack. While it is active the boss is marked as attacking, has raised damage
 * reduction and cannot be sent to fade-away; exit undoes all three.
 */
using UnityEngine;

public class B_LargeAttackState : EnemyState
{
    private KuiLong boss;

    public B_LargeAttackState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong _boss) 
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
        boss.isAttacking = true;
        boss.AttackTimeDamageReduction(true);
        boss.canFadeAway = false;
    }


    public override void Exit()
    {
        base.Exit();
        boss.isAttacking = false;
        boss.AttackTimeDamageReduction(false);
        boss.canFadeAway = true;
    }

    public override void Update()
    {
        base.Update();

        if (attackEndTriggerCalled)
        {
            // The skill-two follow-up needs the cooldown ready and the skill unlocked. The ready
            // flag is cleared here, so SkillTwoController starts the next cooldown; otherwise the
            // boss fades away.
            if (boss.skillTwoReady && boss.skillTwoUnLocked)
            {
                boss.skillTwoReady = false;
                stateMachine.ChangeState(boss.b_skillTwoState);
            }
            else
            {
                stateMachine.ChangeState(boss.b_fadeAwayState);
            }
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        attackEndTriggerCalled = true;
    }
}
