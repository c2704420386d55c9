/// <summary>
/// Crouch. Entering sets isKeepDown, halves the collider and calls ChangeCrystalPosition with
/// false; exiting reverses all three. While crouched the player moves at keepDownSpeed, and returns
/// to idle only when crouch input is released and nothing is overhead.
/// </summary>
public class PlayerKeepDownState : PlayerState
{
    public PlayerKeepDownState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.isKeepDown = true;
        CapsuleColliderController(true);
        player.ChangeCrystalPosition(false, "KeepDown");
    }

    public override void Exit()
    {
        base.Exit();

        player.isKeepDown = false;
        CapsuleColliderController(false);
        player.ChangeCrystalPosition(true, "KeepDown");
    }

    public override void Update()
    {
        base.Update();

        player.SetVelocity(player.xInput * player.keepDownSpeed, rb.velocity.y);

        if (!player.keepDownInput && !player.isCeilinged)     //头顶有遮挡时保持蹲伏
            stateMachine.ChangeState(player.idleState);
    }
}
