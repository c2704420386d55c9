/// <summary>
/// Spends one jump and sets upward velocity to jumpForce while keeping x. Restarts sound effect 22,
/// then hands over to fall once vertical velocity turns negative.
/// </summary>
public class PlayerJumpState : PlayerAirState
{
    public PlayerJumpState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.jumpRestTimes--;
        player.SetVelocity(rb.velocity.x, player.jumpForce);

        AudioManager.instance?.StopSFX(22);
        AudioManager.instance?.PlaySFX(22, null);
    }

    public override void Update()
    {
        base.Update();

        if (rb.velocity.y < 0)
            stateMachine.ChangeState(player.fallState);
    }
}
