/// <summary>
/// Dead state: clears the remaining jumps and holds horizontal velocity at zero every frame while
/// gravity keeps acting; it never leaves this state by itself.
/// </summary>
public class PlayerDeadState : PlayerState
{
    public PlayerDeadState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.jumpRestTimes = 0;
        player.SetVelocity(0, rb.velocity.y);
    }

    public override void Update()
    {
        base.Update();

        player.SetVelocity(0, rb.velocity.y);   //直到 GameManager.RestartGame 复活前一直停在原地
    }
}
