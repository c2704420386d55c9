/*
 * Revive phase for the KuiLong boss: on entry it turns the boss toward the player, locks flipping,
 * enables sit and clears ailments; when the animation reports its end, it marks the second phase
 * and hands control to the large attack state.
 */
using UnityEngine;

public class A_ReviveState : EnemyState
{
    private KuiLong boss;
    public A_ReviveState(Enemy _bossBase, EnemyStateMachine _stateMachine, string animBoolName, KuiLong _boss) : base(_bossBase, _stateMachine, animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();

        // A negative product means the player lies opposite the facing direction, so the boss
        // turns once before flipping is locked.
        if (boss.GetMoveDirectionTowardPlayer() * boss.facingRight < 0)
        {
            boss.Flip();
        }
        // Flipping stays locked for the whole revive and is restored only in Exit.
        boss.canFlip = false;
        boss.sit.enabled = true;

        boss.kuiLongStats.FreeOfAllAilments(true);
    }

    public override void Exit()
    {
        base.Exit();
        boss.canFlip = true;
    }

    public override void Update()
    {
        base.Update();

        // The flag is set only through AnimationFinishTrigger, so the switch waits for the revive
        // animation's end event.
        if (reviveEndTriggerCalled)
        {
            // These flags and the animator bool are set before ChangeState, so they are already in
            // place when the large attack state takes over.
            boss.enterSecondState = true;
            boss.isReviveLargeAttack = true;
            boss.anim.SetBool("isReviveLargeAttack", true);
            stateMachine.ChangeState(boss.b_largeAttackState);
            return;
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        reviveEndTriggerCalled = true;
    }
}
