/*
 * Slide: moves at slideSpeed in the facing direction for slidingTime seconds with a halved
 * collider, ending early at a wall or a horizontal step. It then goes to crouch if crouch is held
 * or a ceiling is overhead, otherwise to idle, so a low ceiling keeps the player crouched.
 */
using UnityEngine;

public class PlayerSlideState : PlayerState
{
    public PlayerSlideState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.isSliding = true;
        player.slidingRestTime = player.slidingTime;
        CapsuleColliderController(true);
        player.ChangeCrystalPosition(false, "Slide");
    }

    public override void Exit()
    {
        base.Exit();

        player.isSliding = false;
        CapsuleColliderController(false);
        player.ChangeCrystalPosition(true, "Slide");
    }

    public override void Update()
    {
        base.Update();

        player.slidingRestTime -= Time.deltaTime;
        player.SetVelocity(player.slideSpeed * player.facingRight, rb.velocity.y);

        if (player.slidingRestTime < 0 || player.isWalled || player.isSteppedX)
        {
            if (player.keepDownInput || player.isCeilinged)
                stateMachine.ChangeState(player.keepDownState);
            else
                stateMachine.ChangeState(player.idleState);
        }
    }
}
