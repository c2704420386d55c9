/*
 * The necromancer's magic ball. It grows and shrinks through the base ball logic, with sizes and
 * speeds set by SetupMagicBall. On contact it controls and damages the player and lowers their
 * damage for a time, and it raises the damage of any enemy it touches.
 */
using UnityEngine;

public class MagicBall_Controller : Ball_Controller
{
    private Necromancer necromancer;

    [Header("Sound Effects")]
    public AudioSource hitPlayerSound;

    protected override void Update()
    {
        base.Update();
    }

    public void SetupMagicBall(Necromancer _necromancer, float _maxSize, float _growSpeed, float _shrinkSpeed)
    {
        necromancer = _necromancer;
        maxSize = _maxSize;
        growSpeed = _growSpeed;
        shrinkSpeed = _shrinkSpeed;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);

        // 如果碰到玩家 则 玩家损失伤害 (而敌人增加伤害)
        if (collision.GetComponent<Player>() != null)
        {
            // 玩家受控制时间
            PlayerStats playerStats = collision.GetComponent<PlayerStats>();
            // ConductControlAndDamage returns whether the hit missed. A miss only changes the
            // sound; the damage debuff below is applied either way.
            bool miss = necromancer.enemyStats.ConductControlAndDamage(playerStats, necromancer.stats.damageKind, necromancer.skillOneRate, DamageType.Fired);
            // 造成debuff的伤害改变
            int totalDamageToMinus = (int)Mathf.Ceil(playerStats.damage.GetValue() * necromancer.damageChangeRate);
            playerStats.IncreaseStatByModifier(-1 * totalDamageToMinus, necromancer.damageChangeLastingDuration, playerStats.damage);

            if(miss)
                necromancer.PlaySFX(necromancer.missSound, necromancer.originalMissSoundPitch + 0.2f);
            else
            {
                hitPlayerSound.pitch += Random.Range(-0.1f, 0.1f);  // 音效音调的实现
                hitPlayerSound.Play();
            }
        }

        // 如果不是玩家 则视为 敌人
        if(collision.GetComponent<Enemy>() != null)
        {
            EnemyStats enemyStats = collision.GetComponent<EnemyStats>();
            // 造成debuff的伤害改变
            int totalDamageToAdd = (int)Mathf.Ceil(enemyStats.damage.GetBaseValue() * necromancer.damageChangeRate);
            enemyStats.IncreaseStatByModifier(totalDamageToAdd, necromancer.damageChangeLastingDuration, enemyStats.damage);
        }
    }
}
