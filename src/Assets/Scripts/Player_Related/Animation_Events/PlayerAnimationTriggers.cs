/*
 * Handles the player's animation events: the melee strike against enemies and SwordTime swords,
 * throwing a sword by type, and the sword and counter sounds. State comes from the parent Player
 * on each access. The strike picks its damage rate from the skill flags and comboCounter.
 */
using UnityEngine;

public class PlayerAnimationTriggers : MonoBehaviour
{
    Player player => GetComponentInParent<Player>();

    private void AnimationFinishTrigger()
    {

        player.AninmationFinishTrigger();
    }

    private void AttackTrigger()
    {
        player.PlayerWeaponEffect("Player", null);
        // Each collider is checked separately for a living Enemy and for a sword that has not
        // disappeared; dead enemies are skipped.
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(player.attackCheck.position, player.attackCheckRadius))
        {
            Enemy enemy = collider.GetComponent<Enemy>();
            SwordTime_Skill_Controller sword = collider.GetComponent<SwordTime_Skill_Controller>();
            if(enemy != null && !enemy.enemyStats.isDead)
            {
                bool miss = false;
                // The rate goes by priority: lighting attack first, then dash fast attack, then
                // the rate for the current combo step. lightingAttack is cleared at the first
                // enemy hit, so other enemies in the same swing fall to the next rate.
                if (player.skill.swordThrow.lightingAttack)
                {
                    miss = player.playerStats.ConductControlAndDamage(enemy.stats, player.stats.damageKind,
                            player.skill.swordThrow.lightAttackRate, DamageType.Regular);
                    player.skill.swordThrow.lightingAttack = false;
                }else if (player.skill.dash.dashFastAttack)
                {
                    miss = player.playerStats.ConductControlAndDamage(enemy.stats, player.stats.damageKind,
                            player.skill.dash.dashFastAttackRate, DamageType.Regular);
                }
                else
                {
                    miss = player.playerStats.ConductControlAndDamage(enemy.stats, player.stats.damageKind,
                        player.playerStats.regularAttackRate[player.comboCounter], DamageType.Regular);
                }

                // A true result is a miss. Either way, the sound played is taken from the enemy.
                if (miss)
                {
                    player.PlayHitMissSomethingSound(enemy.GetWasMissedSound());
                }else
                {
                    player.PlayHitSomethingSound(enemy.GetWasHitSound());
                }
               
            }
            if(sword != null && !sword.isDisappear)
            {
                if (sword.enemy != null)
                {
                    // The sword disappears first, then its bound enemy takes Past damage at the
                    // combo rate, with the sword's transform passed to the call.
                    sword.PastDisappear(transform, sword.transform);

                    player.playerStats.ConductControlAndDamage(sword.enemy.enemyStats, player.skill.swordTime.damageKind,
                   player.playerStats.regularAttackRate[player.comboCounter], DamageType.Past, null, sword.transform);
                }
            }
        }
    
    }

    private void ThrowSword()
    {
        player.skill.swordThrow.UseSkill();
        // Lighting and bounce swords are stored with their controllers, and the player is marked
        // as having no sword. An InfSword is created but not stored, and hasSword is left as it
        // was.
        if (player.skill.swordThrow.swordType == SwordType.LightingSword)
        {
            player.lightinghSword = player.skill.swordThrow.CreateSword();
            player.lightingSwordController = player.lightinghSword.GetComponent<SwordThrow_Skill_Controller>();
            player.hasSword = false;

        }
        else if (player.skill.swordThrow.swordType == SwordType.BounceSword)
        {
            player.bounceSword = player.skill.swordThrow.CreateSword();
            player.bounceSwordController = player.bounceSword.GetComponent<SwordThrow_Skill_Controller>();
            player.hasSword = false;
        }
        else if (player.skill.swordThrow.swordType == SwordType.InfSword)
        {
            player.skill.swordThrow.CreateSword();
        }
        // hasRefreshedAngle is cleared after every throw, whatever the sword type.
        player.skill.swordThrow.hasRefreshedAngle = false;
        AudioManager.instance?.PlaySFX(4);
    }

    private void SwordSound()
    {
        // The combo step doubles as the sound index, so each step plays its own clip.
        AudioManager.instance?.PlaySFX(player.comboCounter);
    }

    private void CounterAttackSuccessful()
    {
        AudioManager.instance?.PlaySFX(19);
    }
}
