/*
 * Carries out the necromancer's skill events. SkillOneTrigger launches a magic ball,
 * SkillTwoTrigger replaces the magic mirror beside the player, and SkillThreeTrigger hurts the
 * player and heals enemies inside one circle. The current mirror and its leftover health are kept
 * on the necromancer, so each new mirror takes over the health of the mirror it replaces.
 */
using UnityEngine;

public class NecromancerAnimationTriggers : EnemeyAnimationTriggers
{
    Necromancer necromancer => GetComponentInParent<Necromancer>();
    protected override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }
    protected void SkillOneTrigger()
    {
        Instantiate(necromancer.magicBallPrefab, necromancer.magicBallGenerateTransform.position, Quaternion.identity)
            .GetComponent<MagicBall_Controller>().SetupMagicBall(
            necromancer, necromancer.magicBallMaxSize, necromancer.magicBallGrowSpeed, necromancer.magicBallShrinkSpeed);
    }

    protected void SkillTwoTrigger()
    {
        // An existing mirror hands its remaining health on before it disappears. On the first
        // cast, magicMirrorHealth keeps whatever value the necromancer already holds.
        if (necromancer.magicMirrorController != null)
        {
            necromancer.magicMirrorHealth = necromancer.magicMirrorController.currentHealth;
            necromancer.magicMirrorController.MirrorDisappear();
        }
        float displacement = necromancer.GetMoveDirectionTowardPlayer();
        Vector3 generatePos = new Vector3(necromancer.player.transform.position.x + displacement,
            necromancer.player.transform.position.y, 0);

        MagicMirror_Controller mirror = Instantiate(necromancer.magicMirrorPrefab, generatePos, Quaternion.identity)
            .GetComponent<MagicMirror_Controller>();
        // The new mirror is set to face opposite to the necromancer's facingRight.
        mirror.SetupMagicMirror(necromancer, necromancer.magicMirrorHealth, necromancer.magicMirrorSharedRate, -1 * necromancer.facingRight);
        // The mirror is stored so the next cast can find it and replace it.
        necromancer.magicMirrorController = mirror;
    }

    protected void SkillThreeTrigger()
    {
        // One circle serves both sides: a Player collider takes fire damage and an Enemy collider
        // is healed. The caster is included if its own collider lies inside the circle.
        foreach (var item in Physics2D.OverlapCircleAll(necromancer.pastCrystalGenerateTransform.position, necromancer.skillThreeCheckRadius))
        {
            Player player = item.GetComponent<Player>();
            if(player != null)
            {
                PlayerStats playerStats = player.GetComponent<PlayerStats>();
                enemy.enemyStats.ConductControlAndDamage(playerStats, enemy.stats.damageKind, necromancer.skillThreeRate,
                    DamageType.Fired);
                // Passing a parent transform makes the hit effect a child of the player's center,
                // so the effect follows the player.
                Instantiate(necromancer.magicHitPrefab, necromancer.player.playerCenterTransform).GetComponent<Hit_Controller>().SetupHit(necromancer.hitPlayerColor);
            }
            if(item.GetComponent<Enemy>() != null)
            {
                // Inside this block, enemy names this EnemyStats and hides the inherited enemy
                // property.
                EnemyStats enemy = item.GetComponent<EnemyStats>();
                // The heal rounds up: maxHealth 250 with recoveryRate 0.03 gives 7.5, so 8 health
                // is restored.
                int recoveryHealth =(int) Mathf.Ceil (enemy.maxHealth.GetValue() * necromancer.recoveryRate);
                enemy.IncreaseHealthBy(recoveryHealth);
                Instantiate(necromancer.magicHitPrefab, enemy.enemy.pastCrystalGenerateTransform).GetComponent<Hit_Controller>().SetupHit(necromancer.hitEnemyColor);
            }
        }
    }

    private void PlaySkillOneSound()
    {
        AudioManager.instance?.PlaySFX(necromancer.skillOneSound, necromancer.transform, necromancer.skillOneSoundPitch);
    }
    private void PlaySkillTwoSound()
    {
        AudioManager.instance?.PlaySFX(necromancer.skillTwoSound, necromancer.transform, necromancer.skillTwoSoundPitch);
    }
    private void PlaySkillThreeSound()
    {
        AudioManager.instance?.PlaySFX(necromancer.skillThreeSound, necromancer.transform, necromancer.skillThreeSoundPitch);
    }
}
