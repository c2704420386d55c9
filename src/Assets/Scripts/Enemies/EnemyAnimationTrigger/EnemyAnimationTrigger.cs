/*
 * Base handlers shared by the enemy trigger classes. Each one forwards an animation event to the
 * parent Enemy, which is looked up again on every access. AttackTrigger is the default melee
 * strike that subclasses reuse or replace.
 */
using UnityEngine;

public class EnemeyAnimationTriggers : MonoBehaviour
{
    protected Enemy enemy => GetComponentInParent<Enemy>();

    protected virtual void AnimationTrigger()
    {
        enemy.AnimationFinishTrigger();
    }
    protected virtual void AttackTrigger()
    {

        AudioManager.instance?.PlaySFX(enemy.regularAttackSound, enemy.transform, enemy.orinigalRegularAttackSoundPitch);
        // hitPlayer is cleared first and is set again only when a player collider is inside the
        // attack circle.
        enemy.hitPlayer = false;
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(enemy.attackCheck.position, enemy.attackCheckRadius))
        {
            Player player = collider.GetComponent<Player>();
            if(player != null)
            {
                enemy.hitPlayer = true;
                PlayerStats playerStats = collider.GetComponent<PlayerStats>();

                // A true result counts as a miss and plays the miss sound 0.2 higher in pitch;
                // otherwise the hit sound plays.
                if (enemy.enemyStats.ConductControlAndDamage(playerStats, enemy.stats.damageKind,
                  enemy.enemyStats.regularAttackRate[0], DamageType.Regular))
                {
                    enemy.PlaySFX(enemy.missSound, enemy.originalMissSoundPitch + 0.2f);
                }
                else
                {
                    enemy.PlayHitPlayerSound();
                }
            }
        }
    }
    protected virtual void AttackCome2CoolDown()
    {
        // The coroutine is started on the enemy, so it belongs to the enemy's MonoBehaviour rather
        // than to this trigger object.
        enemy.StartCoroutine(enemy.BusyFor(0, "Attack"));
    }
    protected virtual void OpenCounterAttackWindow()
    {
        enemy.OpenCounterAttackWindow();
    }
    protected virtual void CloseCounterAttackWindow()
    {
        enemy.CloseCounterAttackWindow();
    }

    protected void EnterDeadAnimation()
    {
        // The health bar and level are hidden only once the stats report death.
        if (enemy.enemyStats.isDead)
        {
            enemy.healthUI.SetActive(false);
            enemy.enemyLevel.SetActive(false);

        }
    }
}
