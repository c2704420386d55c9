/*
 * Specializes the stats for enemies. It sets the soul reward by enemy type and scales damage, max
 * health and souls by level. Part of each hit can go to a magic mirror. On death it plays a sound,
 * drops items and grants souls to the player. Start scales the stats and refills health before
 * running the base Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyStats : CharacterStats
{
    public Enemy enemy;

    [Header("Enemy Stats")]
    public int level;
    public Stat soulsDropAmount;
    public List<float> regularAttackRate;

    [Header("Percentage")]
    [Range(0f, 1f)]
    [SerializeField] float damagePercentageModifier;
    [Range(0f, 1f)]
    [SerializeField] float maxHealthPercentageModifier;
    [Range(0f, 1f)]
    [SerializeField] float soulAmountPercentageModifier;

    [Header("Drop Item")]
    public ItemDrop enemyDropSystem;

    public Action enemyDead;

    public List<MagicMirror_Controller> mirrors;
    protected override void Awake()
    {
        base.Awake();

        enemy = GetComponent<Enemy>();
        enemyDropSystem = GetComponent<ItemDrop>();
    }

    protected override void Start()
    {
        if(enemy.enemyType == EnemyType.Minion)
        {
            // The default is set before level scaling, so scaling works from the type's soul
            // amount.
            soulsDropAmount.SetDefaultValue(50);
        }
        else if (enemy.enemyType == EnemyType.Elite)
        {
            soulsDropAmount.SetDefaultValue(200);
        }
        else if (enemy.enemyType == EnemyType.Boss)
        {
            soulsDropAmount.SetDefaultValue(1000);
        }

        ApplyLevelIncreaseEffects();

        // Refilled here because base Awake set health from the unscaled max.
        currentHealth = maxHealth.GetValue();

        base.Start();
    }

    private void ApplyLevelIncreaseEffects()
    {
        LevelUpIncrease(damage, damagePercentageModifier);
        LevelUpIncrease(maxHealth, maxHealthPercentageModifier);
        LevelUpIncrease(soulsDropAmount, soulAmountPercentageModifier);
    }

    public override void TakeDamge(int _damage)
    {
        base.TakeDamge(_damage);
    }

    public override void DecreaseHealthBy(int _damage)
    {
        int sharedDamage;
        // Only the first mirror shares damage, and its share is truncated. 57 damage at a 0.3 rate
        // sends 17 to the mirror and 40 to this enemy.
        if(mirrors.Count != 0)
        {
            sharedDamage = (int)(_damage * mirrors[0].sharedRate);
            mirrors[0].ShareDamage(sharedDamage);
        }
        else
        {
            sharedDamage = 0;
        }

        currentHealth -= (_damage - sharedDamage);

        onHealthDecreased?.Invoke();
    }

    /// <summary>
    /// Adds level − 1 flat modifiers, each the base value times the percentage, truncated. Base
    /// 100, 0.15, level 4 gives three +15 modifiers, or 145. Level 1 or lower adds nothing.
    /// </summary>
    private void LevelUpIncrease(Stat _stat, float _percentageModifier)
    {
        for (int i = 1; i < level; i++)
        {
            var modifier = _stat.GetBaseValue() * _percentageModifier;

            _stat.AddModifier((int)modifier);
        }
    }

    /// <summary>
    /// Marks the enemy dead and clears elemental mastery. Moving it to the UnableSelect layer takes
    /// it out of selection. Items and souls are granted after enemy.Death.
    /// </summary>
    protected override void Death()
    {
        base.Death();

        AudioManager.instance?.PlaySFX(enemy.deadSound, enemy.transform, enemy.deadSound.pitch);

        enemyDead?.Invoke();
        elementalMastery.ClearAll();
        gameObject.layer = LayerMask.NameToLayer("UnableSelect");
        enemy.Death();

        enemyDropSystem.GenerateDrop();
        PlayerManager.instance.GainSoul(soulsDropAmount.GetValue());
    }

    /// <summary>
    /// Health is not restored here. This spends a revive and leaves the rest to enemy.Revive.
    /// </summary>
    protected override void Revive()
    {
        AudioManager.instance?.PlaySFX(enemy.deadSound, enemy.transform, enemy.deadSound.pitch);

        restReviveTimes--;

        enemy.Revive();
    }

    protected override void ShowMissInfo()
    {
        base.ShowMissInfo();
        // The miss text spawns near the enemy's crystal point, offset randomly, and is parented to
        // the enemy so it follows it.
        GameObject missText_gameObject = Instantiate(missText, new Vector2(enemy.pastCrystalGenerateTransform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), enemy.pastCrystalGenerateTransform.position.y + UnityEngine.Random.Range(-0.3f, 0.7f)), Quaternion.identity);
        missText_gameObject.transform.parent = enemy.transform;

        StartCoroutine(MissInfoDisappear(missText_gameObject));
    }
}
