/*
 * Runs the boss's per-frame movement: each Update either walks it in its facing direction,
 * switches to the attack state, or, if an attack is allowed while the boss is still busy returning
 * from one, backs it away with the animation slowed until that busy flag clears. The backing-off
 * flag persists across frames and skips the normal branch while set.
 */
using UnityEngine;

public class C_MoveState : C_GroundState
{
    BlueFire boss;
    private bool isBackingOff;
    private const float BackingOffSpeedReduction = 0.1f;
    public C_MoveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, BlueFire _boss) : base(_enemyBase, _stateMachine, _animBoolName, _boss)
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
        if (isBackingOff)
        {
            HandleBackingOff();
            return;
        }
        HandleNormalMovementOrAttack();
    }
    private void HandleBackingOff()
    {
        // With moveSpeed 5 and facingRight 1 this gives (5 - 0.1) * -1 * 1 = -4.9, slightly slower
        // than walking and opposite to the facing direction.
        float moveBackSpeed = (boss.moveSpeed - BackingOffSpeedReduction) * -1f * boss.facingRight;
        boss.SetVelocity(moveBackSpeed, rb.velocity.y);
        if (!boss.busyForAttackReturn)
        {
            EndBackingOff();
        }
    }
    private void EndBackingOff()
    {
        isBackingOff = false;
        boss.anim.speed = 1f;
    }
    private void HandleNormalMovementOrAttack()
    {
        if (boss.canAttack)
        {
            if (boss.busyForAttackReturn)
            {
                StartBackingOff();
                return;
            }
            stateMachine.ChangeState(boss.c_AttackState);
            return;
        }
        MoveNormally();
    }
    private void StartBackingOff()
    {
        isBackingOff = true;
        boss.anim.speed = 0.9f;
    }
    private void MoveNormally()
    {
        float moveSpeed = boss.moveSpeed * boss.facingRight;
        boss.SetVelocity(moveSpeed, rb.velocity.y);
    }
}
