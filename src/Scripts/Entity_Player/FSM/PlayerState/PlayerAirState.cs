/*
 * Shared airborne behaviour: horizontal input steers the body while vertical velocity is left to
 * physics.
 */
using UnityEngine;

public class PlayerAirState : PlayerState
{
    public PlayerAirState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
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

        // Full move speed applies unless the current state is fallState, which gets 80%; with no
        // input, the x velocity is left unchanged.
        if(player.xInput != 0)
            player.SetVelocity(player.xInput * player.moveSpeed * (stateMachine.currentState == player.fallState ? 0.8f : 1f), rb.velocity.y);
    }
}
