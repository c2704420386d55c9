/*
 * NightBorne keeps the base finish and cooldown handling. Its strike uses a stored, one-shot
 * attack rate and deals thunder damage. It also adds a self-explosion that hurts the player and
 * changes their fragility stat.
 */
using UnityEngine;

public class NightBorneAnimationTriggers : EnemeyAnimationTriggers
{
    NightBorne nightBorne => GetComponentInParent<NightBorne>();
    protected override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }
    protected override void AttackCome2CoolDown()
    {
        base.AttackCome2CoolDown();
    }

    protected override void AttackTrigger()
    {
        AudioManager.instance?.PlaySFX(nightBorne.regularAttackSound, nightBorne.transform, nightBorne.orinigalRegularAttackSoundPitch);
        nightBorne.hitPlayer = false;
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(nightBorne.attackCheck.position, nightBorne.attackCheckRadius))
        {
            Player player = collider.GetComponent<Player>();
            if (player != null)
            {
                nightBorne.hitPlayer = true;
                PlayerStats playerStats = collider.GetComponent<PlayerStats>();
                if (nightBorne.enemyStats.ConductControlAndDamage(playerStats, nightBorne.stats.damageKind,
                   nightBorne.currentAttackRate, DamageType.Thunder))
                {
                    enemy.PlaySFX(enemy.missSound, enemy.originalMissSoundPitch + 0.2f);
                }
                else
                {
                    enemy.PlayHitPlayerSound();
                }
            }
        }
        // After each strike the rate falls back to the first regular rate, hit or miss, so any
        // raised currentAttackRate applies to a single strike.
        nightBorne.currentAttackRate = nightBorne.enemyStats.regularAttackRate[0];
    }

    private void SelfBoomDamage()
    {
        // The explosion circle is centred on pastCrystalGenerateTransform with selfBoomRadius.
        // Each player collider inside takes thunder damage, then has 15 and 15 passed to
        // IncreaseStatByModifier for its fragility.
        foreach (var item in Physics2D.OverlapCircleAll(nightBorne.pastCrystalGenerateTransform.position, nightBorne.selfBoomRadius))
        {
            Player player = item.GetComponent<Player>();
            if (player != null)
            {
                nightBorne.enemyStats.ConductControlAndDamage(player.playerStats, nightBorne.enemyStats.damageKind,
                    nightBorne.selfBoomRate, DamageType.Thunder);
                player.playerStats.IncreaseStatByModifier(15, 15, player.playerStats.fragility);
            }
        }
    }
    private void SelfBoomSound()
    {
        nightBorne.PlaySFX(nightBorne.selfBoomSound, nightBorne.selfBoomSoundPitch);
    }
}
