/*
 * Moves the grounded boss in its facing direction until it can attack. It then attacks, or first
 * backs away if still busy returning from an attack. Backing away runs at 0.825 of moveSpeed with
 * the animator slowed to 0.9 until that busy flag clears. Once currentSpeed exceeds 2.5 it leaves
 * for B_FadeAwayState before anything else.
 */
using UnityEngine;

public class B_MoveState : B_GroundState
{
    private KuiLong boss;
    private bool isBackingOff;
    private const float BackingOffSpeedMultiplier = 0.825f;  // 再进入攻击态之前的短时间使魁隆迂回行进

    public B_MoveState(Enemy _bossBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong _boss)
        : base(_bossBase, _stateMachine, _animBoolName, _boss)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        // Checked first, so it also ends a retreat in progress.
        if (boss.currentSpeed > 2.5)
        {
            stateMachine.ChangeState(boss.b_fadeAwayState);
            return;
        }

        if (isBackingOff)
        {
            HandleBackingOff();
            return;
        }

        HandleNormalMovementOrAttack();
    }

    private void HandleBackingOff()
    {
        // Move away from the facing direction
        float xVelocity = boss.moveSpeed * BackingOffSpeedMultiplier * -1 * boss.facingRight;
        // Example: moveSpeed 4 and facingRight 1 give an x velocity of -3.3; vertical velocity is
        // kept.
        boss.SetVelocity(xVelocity, rb.velocity.y);

        if (!boss.busyForAttackReturn)
        {
            EndBackingOff();
        }
    }

    private void EndBackingOff()
    {
        isBackingOff = false;
        // Sets the animator back to the boss's speed multiplier, replacing the 0.9 from
        // StartBackingOff.
        boss.anim.speed = boss.currentSpeed;
    }

    private void HandleNormalMovementOrAttack()
    {
        if (boss.canAttack)
        {
            // Still busy from the last attack means retreat first; otherwise attack at once.
            if (boss.busyForAttackReturn)
            {
                StartBackingOff();
            }
            else
            {
                // Initiate attack
                stateMachine.ChangeState(boss.b_attackState);
            }
        }
        else
        {
            MoveNormally();
        }
    }

    private void StartBackingOff()
    {
        isBackingOff = true;
        boss.anim.speed = 0.9f;
    }

    private void MoveNormally()
    {
        // When out of attack range, move normally.
        float xVelocity = boss.moveSpeed * boss.facingRight;
        boss.SetVelocity(xVelocity, rb.velocity.y);
    }
}
