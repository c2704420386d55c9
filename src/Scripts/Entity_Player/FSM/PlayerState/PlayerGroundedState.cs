/// <summary>
/// Base of the ground states. Leaving the ground switches to fall and returns early. Otherwise
/// jumps refill to jumpTimesMax every frame, then attack, counter and sword aim are tried in that
/// order. Counter needs a parry type and a ready skill; aiming also needs the sword in hand, a
/// sword type, a ready skill and busyForAimReturn false.
/// </summary>
public class PlayerGroundedState : PlayerState
{
    public PlayerGroundedState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Update()
    {
        base.Update();

        if (!player.isGrounded)
        {
            stateMachine.ChangeState(player.fallState);
            return;
        }

        player.jumpRestTimes = player.jumpTimesMax;

        if (player.attackInput)
            stateMachine.ChangeState(player.primaryAttackState);
        else if (player.parryInput && player.skill.parry.parryType != ParryType.None && player.skill.parry.SkillReady())
            stateMachine.ChangeState(player.counterAttackState);
        else if (player.aimInput && player.hasSword && player.skill.swordThrow.swordType != SwordType.None && player.skill.swordThrow.SkillReady() && !player.busyForAimReturn)
            stateMachine.ChangeState(player.aimSwordState);
    }
}
