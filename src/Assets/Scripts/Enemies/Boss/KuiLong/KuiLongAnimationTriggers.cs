/*
 * Carries out the boss's animation events: summoning blue fires beside the player, a
 * teleport-and-strike sequence, and a large strike that can end a revive state. All state lives on
 * the parent KuiLong, which is looked up again on each access. The sequence walks skillTwoPosition
 * and skillTwoRate through two separate indexes, and each handler advances its own index once per
 * call. CallBlueFire raises currentBlueFireNumber, and SkillLargeAttack later reads that count to
 * grant one speed-up per fire.
 */
using UnityEngine;

public class KuiLongAnimationTriggers : EnemeyAnimationTriggers
{
    KuiLong boss => GetComponentInParent<KuiLong>();
    Player player => PlayerManager.instance.player;
    protected override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }

    private void CallBlueFire()
    {
        float displacement = boss.displacementRate;
        // Random.Range with int bounds returns 0 or 1, so the sign is +1 or -1 with even odds.
        displacement = displacement * (Random.Range(0, 2) > 0 ? 1 : -1);
        // Example with the player at x 10, facingRight 1 and displacementRate 3: a sign of +1
        // gives x 7, behind the player, and -1 gives x 13, in front; y matches the player.
        Vector2 generatePos = new Vector2(player.transform.position.x - player.facingRight * displacement, player.transform.position.y);
        BlueFire blueFire = Instantiate(boss.blueFirePrefab, generatePos, Quaternion.identity).GetComponent<BlueFire>();
        // In the example, -3 * 1 < 0, so the fire spawned at x 13 is flipped together with its
        // health bar.
        if (displacement * boss.player.facingRight < 0)
        {
            blueFire.Flip();
            blueFire.healthUI.GetComponent<HealthBar_UI>().FlipUI();
        }
        // One summon is used up and the live fire count grows; SkillLargeAttack reads that count
        // later.
        boss.restBlueFireCallTimes--;
        boss.currentBlueFireNumber++;
        blueFire.SetupBlueFire(boss.kuiLongStats, boss.blueFireStrength, boss, boss.perBlueFireReductionImprove);
        AudioManager.instance?.PlaySFX(boss.callBlueFireSound, boss.transform, boss.callBlueFireSoundPitch);
    }

    private void BlueFireFadeIn()
    {
        if (!boss.blueFireCanFadeIn)
        {
            boss.blueFireCanFadeIn = true;
        }
    }

    protected override void AttackTrigger()
    {
        base.AttackTrigger();
    }

    protected void SkillFifthAttack()
    {
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(boss.attackCheck.position, boss.attackCheckRadius))
        {
            // This local player hides the class's player property inside the loop.
            Player player = collider.GetComponent<Player>();
            if (player != null)
            {
                PlayerStats playerStats = collider.GetComponent<PlayerStats>();

                // A true result is treated as a miss and plays the miss sound 0.2 higher in pitch;
                // otherwise the fifth-attack hit sound plays.
                if (boss.kuiLongStats.ConductControlAndDamage(playerStats, boss.skillTwoDamageKind,
                  boss.skillTwoRate[boss.skillTwoIndex], DamageType.Regular))
                {
                    enemy.PlaySFX(enemy.missSound, enemy.originalMissSoundPitch + 0.2f);
                }
                else
                {
                    boss.PlaySFX(boss.skillskilFifthAttackSound, boss.skillskilFifthAttackSoundPitch);
                }
            }
        }
        // The index advances once per call, hit or not, so each strike of the sequence uses the
        // next rate.
        boss.skillTwoIndex++;


    }

    protected void SkilFifthAttackTransport()
    {
        // Facing is set from the current entry before the index moves on, so facing and position
        // read the same entry.
        AddjustFacingDir();
        // A zero entry leaves the boss where it is. Otherwise, with entry 1, the player at x 10
        // facing right and rate 3, the boss lands at x 7; entry -1 gives x 13.
        if (boss.skillTwoPosition[boss.indexOfSkillTwoPosition] != 0)
            boss.transform.position = new Vector3(
                boss.player.transform.position.x - boss.skillTwoPosition[boss.indexOfSkillTwoPosition] * boss.player.facingRight * boss.displacementRate,
                boss.player.transform.position.y, boss.player.transform.position.z);

        // The index advances even for a zero entry, so every call uses up one entry.
        boss.indexOfSkillTwoPosition++;
        boss.PlaySFX(boss.skilFifthAttackTransportSound, boss.skilFifthAttackTransportSoundPitch);
    }

    /// <summary>
    /// A positive entry makes the boss face the same way as the player, a negative entry the
    /// opposite way, and zero keeps its facing. Combined with the placement, this turns the boss
    /// toward the player on either side.
    /// </summary>
    private void AddjustFacingDir()
    {
        if (boss.skillTwoPosition[boss.indexOfSkillTwoPosition] > 0)
        {
            if (boss.facingRight * player.facingRight < 0)
            {
                boss.Flip();
            }
        }
        else if (boss.skillTwoPosition[boss.indexOfSkillTwoPosition] < 0)
        {
            if (boss.facingRight * player.facingRight > 0)
            {
                boss.Flip();
            }

        }
    }

    protected void SkillLargeAttack()
    {
        AudioManager.instance?.PlaySFX(boss.regularAttackSound, boss.transform, boss.orinigalRegularAttackSoundPitch);
        boss.hitPlayer = false;
        // In the revive case the strike drops invincibility and ailments, hides the sit and blue
        // fire objects, and calls SpeedUp once per summoned fire. With 3 fires, SpeedUp and the
        // hit sound each run three times.
        if (boss.isReviveLargeAttack)
        {
            boss.stats.invincibleState = false;
            boss.stats.FreeOfAllAilments(false);
            boss.isReviveLargeAttack = false;
            boss.anim.SetBool("isReviveLargeAttack", false);
            boss.sit.gameObject.SetActive(false);
            boss.blueFire.gameObject.SetActive(false);
            for (int i = 0; i < boss.currentBlueFireNumber; i++)
            {
                boss.SpeedUp();
                AudioManager.instance?.PlaySFX(boss.wasHitSound, boss.transform, boss.originalWasHitSoundPitch);
            }
        }
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(boss.attackCheck.position, boss.attackCheckRadius))
        {
            Player player = collider.GetComponent<Player>();
            if (player != null)
            {
                boss.hitPlayer = true;
                PlayerStats playerStats = collider.GetComponent<PlayerStats>();

                if (boss.kuiLongStats.ConductControlAndDamage(playerStats, boss.stats.damageKind,
                  boss.largeAttackRate, DamageType.Regular))
                {
                    enemy.PlaySFX(enemy.missSound, enemy.originalMissSoundPitch + 0.2f);
                }
                else
                {
                    enemy.PlayHitPlayerSound();
                }
            }
        }
        // The revive flag was already cleared above, so any strike that reaches the player, revive
        // or not, earns one more SpeedUp.
        if (!boss.isReviveLargeAttack && boss.hitPlayer)
        {
            boss.SpeedUp();
        }
    }



}
