/*
 * State for catching the returning sword. Enter turns the player toward the sword and keeps the
 * entry x speed. Update applies the same brief slowdown as aiming, then holds the player still
 * until busyForCatchReturn clears, and then returns to idle.
 */
using UnityEngine;

public class PlayerCatchSwordState : PlayerState
{
    private Transform swordTransform;
    private float inertiaTime = 0.15f;

    public PlayerCatchSwordState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        stateTimer = inertiaTime;
        originalXSpeed = rb.velocity.x;
        player.StartCoroutine(player.BusyFor(0, "Catch"));

        swordTransform = player.bounceSwordController.transform;

        // The sign of the sword's x offset times the facing sign shows where the sword is; a sword
        // at x 3 and a player at x 5 facing right give -2, so the player flips.
        if ((swordTransform.position.x - player.transform.position.x) * player.facingRight < 0)
            player.Flip();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;

            // During the 0.15 s window the player slides at 72.5% of the entry speed, then stops
            // on x.
            player.SetVelocity(originalXSpeed * 0.725f, rb.velocity.y);
        }
        else
            player.SetVelocity(0, rb.velocity.y);


        if (!player.busyForCatchReturn)
        {
            player.stateMachine.ChangeState(player.idleState);
            return;
        }
    }
}
