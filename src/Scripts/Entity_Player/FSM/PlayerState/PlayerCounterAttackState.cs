/*
 * Runs the player's counter-attack window. On entry the player stops, the parry cooldown is reset
 * and a sound plays. Each frame, colliders around attackCheck are scanned for an Enemy whose
 * isPlayerCounterSuccessful check passes. A success uses the parry skill, shows the
 * successful-counter animation, deals counter damage and plays the enemy's hit sound. Without a
 * success, the state returns to idle once the timer runs out or the animation finishes.
 */
using UnityEngine;

public class PlayerCounterAttackState : PlayerState
{
    Collider2D[] colliders;
    public PlayerCounterAttackState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.isCounterAttacking = true;
        stateTimer = player.counterAttackDuration;

        // The flag is cleared on every entry so a success from an earlier counter does not carry
        // into this one.
        player.anim.SetBool("SuccesfulCounterAttack", false);

        player.SetVelocity(0, 0);   //攻击时保持不动

        player.skill.parry.ResetCoolDown();

        AudioManager.instance?.PlaySFX(20, null);
    }

    public override void Exit()
    {
        base.Exit();
        
        player.isCounterAttacking = false;
    }

    public override void Update()
    {
        base.Update();

        stateTimer -= Time.deltaTime;

        colliders = Physics2D.OverlapCircleAll(player.attackCheck.position, player.attackCheckRadius);

        if (colliders.Length > 0)
        {
            foreach (var collider in colliders)
            {
                Enemy enemy = collider.GetComponent<Enemy>();

                if (enemy != null && enemy.isPlayerCounterSuccessful())
                {
                    player.skill.parry.UseSkill();
                    // A large value keeps the timer from ending the state, so after a success it
                    // lasts until AnimationFinishTrigger sets attackEndTriggerCalled.
                    stateTimer = 999;

                    player.anim.SetBool("SuccesfulCounterAttack", true);

                    player.playerStats.ConductControlAndDamage(enemy.stats, player.skill.parry.damageKind, player.playerStats.counterRate, DamageType.Regular);

                    player.PlayHitSomethingSound(enemy.GetWasHitSound());
                }
            }
        }

        if (stateTimer < 0 || attackEndTriggerCalled)
        {
            stateMachine.ChangeState(player.idleState);
            return;
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        attackEndTriggerCalled = true;
    }
}
