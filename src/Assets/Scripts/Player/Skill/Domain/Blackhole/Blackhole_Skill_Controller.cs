/*
 * Runs a blackhole area. It grows toward maxSize, freezes each Enemy that enters its trigger and
 * adds that Enemy to a target list. On a cooldown it spawns a player clone beside a randomly
 * picked target. It switches to shrinking when it is at full size with no targets, or when
 * amountOfAttacks is zero or below. Once the scale drops below zero, it asks the player to destroy
 * it. SetupBlackhole supplies the sizes, speeds, attack count, clone cooldown and clone offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class Blackhole_Skill_Controller : MonoBehaviour
{
    public float maxSize;
    public float growSpeed;
    public float shrinkSpeed;
    public int amountOfAttacks;

    public bool canGrow = true;
    public bool canShrink;

    /// <summary>
    /// Counts down every frame. When it goes negative and a target exists, it is reset to the
    /// cooldown and a clone spawns.
    /// </summary>
    private float cloneAttackTimer;
    private float cloneAttackCoolDown = .3f;
    private float cloneMoveRate;

    /// <summary>
    /// Enemies are not removed when they leave. Dead or destroyed entries are pruned one per picked
    /// tick, and the whole list is cleared once attacks run out.
    /// </summary>
    private List<Enemy> targets = new List<Enemy>();

    private void Update()
    {
        DoNotGetEnemy();

        // 生成分身
        cloneAttackTimer -= Time.deltaTime;
        CloneAttackLogic();

        // 控制黑洞尺寸
        if (canGrow && !canShrink)
        {
            // Lerp by growSpeed × deltaTime approaches maxSize ever more slowly and never quite
            // reaches it. That is why DoNotGetEnemy uses a 0.01 tolerance.
            transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(maxSize, maxSize), growSpeed * Time.deltaTime);
        }

        if (canShrink)
        {
            // Aiming past zero at -1 lets the scale actually cross zero in finite time, so the x <
            // 0 check can fire.
            transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(-1, -1), shrinkSpeed * Time.deltaTime);

            if (transform.localScale.x < 0)
            {
                PlayerManager.instance.player.DestroyBlackhole(); // 删除黑洞对象
            }
        }

        // Once attacks are exhausted, shrinking starts and the target list is emptied, so
        // CloneAttackLogic stops spawning.
        if (amountOfAttacks <= 0)
        {
            canShrink = true;
            targets.Clear();
        }
    }

    public void SetupBlackhole(float _maxSize, float _growSpeed, float _shrinkSpeed, int _amountOfAttacks, float _cloneAttackCoolDown, float _cloneMoveRate)
    {
        maxSize = _maxSize;
        growSpeed = _growSpeed;
        shrinkSpeed = _shrinkSpeed;
        amountOfAttacks = _amountOfAttacks;
        cloneAttackCoolDown = _cloneAttackCoolDown;
        cloneMoveRate = _cloneMoveRate;
    }

    private void DoNotGetEnemy()
    {
        // For example, with maxSize 10, shrinking begins once the scale exceeds 9.99 while nothing
        // has been caught.
        if (transform.localScale.x > maxSize - .01f && targets.Count <= 0)
        {
            canShrink = true;
        }
    }

    private void CloneAttackLogic()
    {
        if(targets.Count <= 0)
        {
            return;
        }

        if (cloneAttackTimer < 0)
        {
            cloneAttackTimer = cloneAttackCoolDown;

            // Integer Random.Range excludes the upper bound, so any valid index can be picked.
            int index = Random.Range(0, targets.Count);
            Enemy target = targets[index];
            if (target == null || target.gameObject == null || target.stats.isDead)
            {
                // A dead or destroyed pick is removed, and this tick uses up the cooldown without
                // spawning a clone.
                targets.RemoveAt(index);
                return;
            }

            // Randomly keeps or flips the sign. Because the field itself changes, the flip carries
            // over to later picks.
            cloneMoveRate *= Random.Range(0, 2) > 0 ? 1 : -1;
            // For example, a target at x 5 facing right (1) with cloneMoveRate 2 places the clone
            // at x 3. A flipped rate of -2 places it at x 7.
            Vector2 createCloneOffset = new Vector2(target.transform.position.x - target.facingRight * cloneMoveRate, target.transform.position.y);
            SkillManager.instance.clone.CreateClone_Blackhole(createCloneOffset, cloneMoveRate * target.facingRight, CloneOriginal.PlayerBlackhole);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        var enemy = collision.GetComponent<Enemy>();

        // Enemies carrying the frozen ailment stay frozen when they leave. All others resume.
        if (enemy != null && enemy.stats.isFrozen == false)
        {
            collision.GetComponent<Enemy>().FreezeTime(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Enemy>() != null)
        {
            collision.GetComponent<Enemy>().FreezeTime(true);
            targets.Add(collision.GetComponent<Enemy>());
        }
    }
}
