/*
 * Base class for cooldown-driven skills. Start caches the SkillManager and the player, and Update
 * counts coolDownTimer down. SkillReady reports readiness once the timer drops below zero, and
 * UseSkill restarts the timer from coolDown. Subclasses override these and call the base versions.
 * The two search helpers scan a circle with Physics2D for living Enemy components and return
 * either the nearest one or all of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Skill : MonoBehaviour
{
    protected SkillManager skill;
    protected Player player;

    [Header("Cooldown info")]
    public float coolDown;
    public float coolDownTimer;
    /// <summary>
    /// Subclasses use this to hold the remaining cooldown while their skill is locked.
    /// </summary>
    public float coolDownTimerTemp;

    [Header("Skill damage info")]
    public DamageKind damageKind;

    public Action onSkillUse;


    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        skill = SkillManager.instance;

        player = PlayerManager.instance.player;
    }

    protected virtual void Update()
    {
        // Counting stops once the timer goes below zero, so it settles slightly negative. For
        // example, with coolDown 2 it falls from 2 to about -0.016 and stays there, which
        // SkillReady reads as ready.
        if (coolDownTimer >= 0)
        {
            coolDownTimer -= Time.deltaTime;
        }
    }

    public virtual bool SkillReady()
    {
        if (coolDownTimer < 0)
        {
            return true;
        }

        return false;
    }

    public virtual void UseSkill()
    {
        coolDownTimer = coolDown;
    }

    public virtual Enemy FindClosestEnemy(Transform _checkTransform, float _checkRedius)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(_checkTransform.position, _checkRedius);

        // Starts at infinity so the first living enemy found always becomes the closest. If none
        // qualify, closestEnemy stays null and null is returned.
        float closestDistance = Mathf.Infinity;
        Transform closestEnemy = null;

        foreach (var enemyCollider in colliders)
        {
            if (enemyCollider.GetComponent<Enemy>() != null && enemyCollider.GetComponent<Enemy>().stats.isDead == false)
            {
                float distanceToEnemy = Vector2.Distance(_checkTransform.position, enemyCollider.transform.position);

                if (distanceToEnemy < closestDistance)
                {
                    closestDistance = distanceToEnemy;
                    closestEnemy = enemyCollider.transform;
                }
            }
        }

        if (closestEnemy != null)
        {
            return closestEnemy.GetComponent<Enemy>();
        }
        else
        {
            return null;
        }
    }

    public List<Enemy> FindAllEnemies(Transform _checkTransform, float _checkRedius)
    {
        List<Enemy> allEnemies = new();

        Collider2D[] colliders = Physics2D.OverlapCircleAll(_checkTransform.position, _checkRedius);
        // The list follows the order of OverlapCircleAll's results, not distance. An empty list
        // comes back when nothing qualifies.
        foreach (var c in colliders)
        {
            Enemy enemy = c.GetComponent<Enemy>();
            if (enemy != null && enemy.enemyStats.isDead == false)
            {
                allEnemies.Add(enemy);
            }
        }

        return allEnemies;
    }
}
