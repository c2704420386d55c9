/// <summary>
/// Stops horizontal motion on entry. Switches to move on horizontal input, unless the input pushes
/// into a wall being touched; the currentState check skips this when the grounded base has already
/// changed state.
/// </summary>
public class PlayerIdleState : PlayerGroundedState
{
    public PlayerIdleState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.SetVelocity(0, rb.velocity.y);
    }

    public override void Update()
    {
        base.Update();

        if (stateMachine.currentState != this)
            return;

        if (player.xInput != 0 && !(player.isWalled && player.xInput * player.facingRight > 0))
            stateMachine.ChangeState(player.moveState);
    }
}
