/*
 * Extends EnemyStats with boss-specific rules for KuiLong. Each hit may raise kuiLongHealthChange
 * and may unlock the boss's second skill once health falls below a percentage threshold. Reviving
 * spends one of the remaining revives, calls the boss's own Revive, then refills health over about
 * two seconds instead of using the base revive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuiLongStats : EnemyStats
{
    [Header("Boss KuiLong")]
    KuiLong boss;

    public int fadeAwayHealthChange;

    public Action kuiLongHealthChange;

    protected override void Start()
    {
        base.Start();

        boss = GetComponent<KuiLong>();

        // Set after base.Start, so this value replaces whatever the base setup assigned.
        restReviveTimes = 1;
    }

    public override void TakeDamge(int _damage)
    {
        base.TakeDamge(_damage);
        // Compares the raw incoming _damage, not what was subtracted, so a hit equal to
        // fadeAwayHealthChange does not fire the event.
        if(_damage > fadeAwayHealthChange)
        {
            kuiLongHealthChange?.Invoke();
        }

        // Runs after base.TakeDamge, so it sees health after this hit; e.g. maxHealth 1000 and
        // when2OpenThisSkill 30 give a threshold of 300, so 299 unlocks and 300 does not.
        if(!boss.skillTwoUnLocked && boss.enterSecondState && currentHealth < maxHealth.GetValue() * boss.when2OpenThisSkill / 100f)
        {
            boss.skillTwoUnLocked = true;
        }
    }

    protected override void Death()
    {
        base.Death();
    }

    /// <summary>
    /// Replaces the base revive without calling it.
    /// </summary>
    protected override void Revive()
    {
        restReviveTimes--;

        boss.Revive();

        StartCoroutine(HealIncreaseSlowly());
    }

    private IEnumerator HealIncreaseSlowly()
    {
        float duration = 2f;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            // Each frame asks for the gap between current health and the lerped target; e.g. 200
            // of 1000 at halfway gives a target of 600 and a change of 400.
            int healthChange = (int)Mathf.Lerp(currentHealth, maxHealth.GetValue(), elapsedTime / duration) - currentHealth;
            IncreaseHealthBy(healthChange);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Once the two seconds end, a full maxHealth increase is requested regardless of what the
        // loop restored.
        IncreaseHealthBy(maxHealth.GetValue());
    }
}
