/// <summary>
/// A fall ends on landing, which goes to idle, or on touching a wall while not pressing away from
/// it, which goes to wall slide. Landing is checked first.
/// </summary>
public class PlayerFallState : PlayerAirState
{
    public PlayerFallState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Update()
    {
        base.Update();

        if (player.isGrounded)
            stateMachine.ChangeState(player.idleState);
        else if (player.isWalled && player.xInput * player.facingRight >= 0)
            stateMachine.ChangeState(player.wallSlideState);
    }
}
