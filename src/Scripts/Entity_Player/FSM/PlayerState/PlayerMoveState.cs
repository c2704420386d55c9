/// <summary>
/// Walks at moveSpeed times input and loops the footstep sound from Enter to Exit. Returns to idle
/// when input stops or points into a touched wall; the currentState check keeps it from setting
/// velocity after the grounded base has switched states.
/// </summary>
public class PlayerMoveState : PlayerGroundedState
{
    public PlayerMoveState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        AudioManager.instance?.PlaySFX(AudioManager.instance.footSoundIndex, null);    //脚步声循环
    }

    public override void Exit()
    {
        base.Exit();

        AudioManager.instance?.StopSFX(AudioManager.instance.footSoundIndex);
    }

    public override void Update()
    {
        base.Update();

        if (stateMachine.currentState != this)
            return;

        player.SetVelocity(player.xInput * player.moveSpeed, rb.velocity.y);

        if (player.xInput == 0 || (player.isWalled && player.xInput * player.facingRight > 0))
            stateMachine.ChangeState(player.idleState);
    }
}
