/*
 * Dash state. Enter gives a fixed horizontal burst with gravity off and starts the dash timer.
 * Update keeps vertical speed at zero and checks exits in order: slide on the ground, then timer
 * expiry, then a wall or step, then attack. Exit restores gravity and resets the timer.
 */
using UnityEngine;

public class PlayerDashState : PlayerState
{
    public PlayerDashState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        // The remaining time is refilled here and on Exit, so every dash runs for the full
        // dashingTime.
        player.dashingRestTime = player.dashingTime;

        player.isDashing = true;

        player.SetVelocity(player.dashForce * player.dashDiraction, 0);

        rb.gravityScale = 0;     //突进时不受重力影响

        CapsuleColliderController(true);

        AudioManager.instance?.PlaySFX(3, null);
    }
    public override void Exit()
    {
        base.Exit();

        player.isDashing = false;
        player.dashingRestTime = player.dashingTime;
        rb.gravityScale = player.originalGravity;

        CapsuleColliderController(false);
    }


    public override void Update()
    {
        base.Update();

        // Clears any vertical drift each frame, so the dash stays level.
        player.SetVelocity(rb.velocity.x, 0);

        // The slide check comes before the timer, so holding down on the ground turns the dash
        // into a slide even on its last frame.
        if(player.keepDownInput && player.isGrounded)
        {
            stateMachine.ChangeState(player.slideState);
            return;
        }

        if (player.dashingRestTime > 0)
        {
            player.dashingRestTime -= Time.deltaTime;
        }
        else
        {
            stateMachine.ChangeState(player.idleState);
            return;
        }

        if (player.isWalled || player.isSteppedX)
        {
            stateMachine.ChangeState(player.idleState);
            return;
        }

        if (player.attackInput)
        {
            stateMachine.ChangeState(player.primaryAttackState);
            return;
        }

        // Keeps the sprite facing the dash direction when the signs differ.
        if (player.dashDiraction * player.facingRight < 0)
            player.Flip();
    }
}
