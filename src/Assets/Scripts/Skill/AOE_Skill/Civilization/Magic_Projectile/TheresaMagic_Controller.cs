/*
 * Theresa's magic ball. It grows and shrinks through the base ball logic and, on touching the
 * player, applies a thunder control-and-damage using the boss's stats. It then spawns a hit effect
 * on the player and plays either a hit sound or a miss sound.
 */
using UnityEngine;

public class TheresaMagic_Controller : Ball_Controller
{
    private Theresa boss;

    [Header("Sound Effects")]
    public AudioSource hitPlayerSound;

    protected override void Update()
    {
        base.Update();
    }

    public void SetupTheresaMagic(Theresa _boss)
    {
        boss = _boss;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);

        // Once the boss reference is gone, the ball deals nothing.
        if (boss == null)
            return;

        Player player = collision.GetComponent<Player>();
        if (player != null)
        {
            PlayerStats playerStats = collision.GetComponent<PlayerStats>();
            // 使玩家受控
            bool miss = boss.enemyStats.ConductControlAndDamage(playerStats, boss.skillTwoDamageKind, boss.skillTwoBaseRate + boss.currentImprovedTimes * boss.onceSkillTwoIncreasedRate, DamageType.Thunder);

            // 实例化hit
            GameObject hit = Instantiate(boss.theresaHit, player.playerCenterTransform.position, Quaternion.identity);
            // Parenting to the player keeps the hit effect on them while it fades.
            hit.transform.parent = player.transform;
            hit.GetComponent<Hit_Controller>().SetupHit(Color.white);

            // 音效 (如果当前伤害被闪避 则音效改变)
            if(miss)
                boss.PlaySFX(boss.missSound, boss.originalMissSoundPitch + 0.2f);
            else
            {
                hitPlayerSound.pitch += UnityEngine.Random.Range(-0.1f, 0.1f);
                hitPlayerSound.Play();
            }
        }
    }
}
