/*
 * Wall jump: flips away from the wall, launches at moveSpeed and jumpForce, restarts sound effect
 * 22, and hands over to fall after 0.4 seconds whatever the input.
 */
using UnityEngine;

public class PlayerWallJumpState : PlayerState
{
    private float wallJumpTime = 0.4f;

    public PlayerWallJumpState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        stateTimer = wallJumpTime;

        player.Flip();      //背离墙壁起跳
        // Uses facingRight after the flip, so x velocity points away from the wall.
        player.SetVelocity(player.moveSpeed * player.facingRight, player.jumpForce);

        AudioManager.instance?.StopSFX(22);
        AudioManager.instance?.PlaySFX(22, null);
    }

    public override void Update()
    {
        base.Update();

        stateTimer -= Time.deltaTime;

        if (stateTimer < 0)
            stateMachine.ChangeState(player.fallState);
    }
}
