/// <summary>
/// Wall slide: clears jump input on entry and loops sound effect 18 until exit. Each frame checks,
/// in order: jump goes to wall jump, ground goes to idle, losing the wall or pressing away goes to
/// fall. Otherwise it sets x to 0 and keeps 70 percent of the fall speed, so -10 becomes -7 on that
/// frame.
/// </summary>
public class PlayerWallSlideState : PlayerState
{
    public PlayerWallSlideState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.jumpInput = false;     //贴墙后需重新按下跳跃才会蹬墙跳

        AudioManager.instance?.PlaySFX(18, null);
    }

    public override void Exit()
    {
        base.Exit();

        AudioManager.instance?.StopSFX(18);
    }

    public override void Update()
    {
        base.Update();

        if (player.jumpInput)
            stateMachine.ChangeState(player.wallJumpState);
        else if (player.isGrounded)
            stateMachine.ChangeState(player.idleState);
        else if (!player.isWalled || player.xInput * player.facingRight < 0)
            stateMachine.ChangeState(player.fallState);
        else
            player.SetVelocity(0, rb.velocity.y * 0.7f);   //贴墙缓慢下滑
    }
}
