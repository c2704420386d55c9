/*
 * Receives animation events on a clone's animator object and acts on the parent
 * Clone_Skill_Controller, which is looked up again on every access. When an attack animation ends,
 * it clears the attacking flag and then either starts the boosted cooldown or counts down the
 * attacks left before boosting.
 */
using UnityEngine;

public class CloneAnimationTriggers : MonoBehaviour
{
    /// <summary>
    /// GetComponentInParent runs on each access, so every use of clone repeats the hierarchy
    /// search.
    /// </summary>
    Clone_Skill_Controller clone => GetComponentInParent<Clone_Skill_Controller>();

   

    private void AnimationFinishTrigger()
    {
        clone.isAttacking = false;
        if (clone.cloneBoosted)
        {
            // -1 clears the animator's attack selection while the cooldown runs.
            clone.anim.SetInteger("AttackNumber", -1);
            clone.attackCoolDownTimer = clone.attackCoolDownDuration;
            
        }else
        {
            clone.cloneAttackBeforeBoosted--;
        }
    }

    private void AttackTrigger()
    {
        foreach(Collider2D collider in Physics2D.OverlapCircleAll(clone.attackCheck.position, clone.attackCheckRadius))
        {
            Enemy enemyEntity = collider.GetComponent<Enemy>();
            SwordTime_Skill_Controller sword = collider.GetComponent<SwordTime_Skill_Controller>();
            if(enemyEntity != null)
            {
                // currentAttack is 1-based, so attack 1 reads rate index 0.
                if (clone.cloneOriginal == CloneOriginal.PlayerDash)
                {
                    clone.cloneStats.ConductControlAndDamage(enemyEntity.stats, clone.player.skill.clone.damageKind, 
                        clone.cloneStats.regularAttackRate[clone.currentAttack - 1], DamageType.Regular);

                }else if (clone.cloneOriginal == CloneOriginal.PlayerBlackhole)
                {
                    // Blackhole clones use the player's rate scaled by blackholeDamageBaseRate
                    // rather than the clone's own stats.
                    clone.cloneStats.ConductControlAndDamage(enemyEntity.stats, clone.player.skill.blackhole.damageKind, 
                        clone.player.playerStats.regularAttackRate[clone.currentAttack - 1] * clone.player.skill.blackhole.blackholeDamageBaseRate
                        , DamageType.Regular);
                }
                clone.PlayCloneHitEnemySound(enemyEntity.GetWasHitSound());
            }
            if (sword != null)
            {
                // Only a visible sword bound to an enemy is shattered, and the Past damage goes to
                // that bound enemy.
                if (!sword.isDisappear && sword.enemy != null)
                {
                    sword.PastDisappear(transform, sword.transform);

                    clone.player.playerStats.ConductControlAndDamage(sword.enemy.enemyStats, clone.player.skill.swordTime.damageKind,
                   clone.player.playerStats.regularAttackRate[clone.currentAttack - 1], DamageType.Past, null, sword.transform);
                }
            }
        }
        if (clone.cloneOriginal == CloneOriginal.PlayerBlackhole)
        {
            // One blackhole attack is consumed per hit frame, even when nothing was hit.
            SkillManager.instance.blackhole.blackholeController.amountOfAttacks--;

        }

    }

    private void SwordSound()
    {
        // The null-conditional skips the sound when no AudioManager exists.
        AudioManager.instance?.PlaySFX(clone.currentAttack - 1 , clone.transform);
    }
  
}
