/*
 * Three-hit combo. Exit advances comboCounter modulo 3 and records the time, and Enter resets the
 * counter to the first hit when more than comboWindow seconds have passed. The animation's finish
 * trigger ends each hit into idle, and horizontal velocity stays zero throughout.
 */
using UnityEngine;

public class PlayerPrimaryAttackState : PlayerState
{
    private float comboWindow = 0.5f;
    private float lastTimeAttacked;

    public PlayerPrimaryAttackState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        if (Time.time > lastTimeAttacked + comboWindow)     //超出连击窗口则从第一段重新开始
            player.comboCounter = 0;

        player.anim.SetInteger("ComboCounter", player.comboCounter);

        player.isAttacking = true;
        player.SetVelocity(0, rb.velocity.y);
    }

    public override void Exit()
    {
        base.Exit();

        player.isAttacking = false;
        // Example: leaving the third hit (counter 2) stores 0, so the next attack starts the combo
        // over even inside the window.
        player.comboCounter = (player.comboCounter + 1) % 3;
        lastTimeAttacked = Time.time;
    }

    public override void Update()
    {
        base.Update();

        player.SetVelocity(0, rb.velocity.y);

        if (attackEndTriggerCalled)
            stateMachine.ChangeState(player.idleState);
    }
}
