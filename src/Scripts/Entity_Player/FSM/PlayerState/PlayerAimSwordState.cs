/*
 * Aiming state for the sword throw. Enter shows the trajectory dots and keeps the entry horizontal
 * speed. Each Update first slows the player to 72.5% of that speed for the short inertia window
 * and then holds them still on x. While aim input is held, it lays out the dots; on release, it
 * stores the throw direction and returns to idle.
 */
using UnityEngine;

public class PlayerAimSwordState : PlayerState
{
    private Skill_SwordThrow swordThrow;
    /// <summary>
    /// Seconds of carried-over horizontal motion after entering; 0.15 means an entry speed of 10
    /// keeps moving at 7.25 for about nine frames at 60 fps.
    /// </summary>
    private float inertiaTime = 0.15f;
    public PlayerAimSwordState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        stateTimer = inertiaTime;
        originalXSpeed = rb.velocity.x;

        player.skill.swordThrow.DotsActive(true);
        // Cached here because Update reads it every frame and relies on Enter having run first.
        swordThrow = player.skill.swordThrow;
    }

    public override void Exit()
    {
        base.Exit();

        player.StartCoroutine(player.BusyFor(0, "Aim"));
    }

    public override void Update()
    {
        base.Update();

        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;

            player.SetVelocity(originalXSpeed * 0.725f, rb.velocity.y);
        }
        else
            player.SetVelocity(0, rb.velocity.y);

        if (player.aimInput)
        {
            for (int i = 0; i < swordThrow.dots.Length; ++i)
            {
                // Each dot is placed at a growing offset along the aim path, i times the spacing.
                swordThrow.dots[i].transform.position = swordThrow.DotsPosition(i * swordThrow.spaceBetweenDots);
            }
        }

        if (!player.aimInput)
        {
            // The direction is saved before leaving, so the throw uses the aim taken at release.
            swordThrow.finalDirection = swordThrow.AimDirection() * swordThrow.launchDir;
            stateMachine.ChangeState(player.idleState);
            return;
        }

        // Turns the player when the sign of holdTime is opposite to the facing sign.
        if (swordThrow.holdTime * player.facingRight < 0)
            player.Flip();
    }
}
