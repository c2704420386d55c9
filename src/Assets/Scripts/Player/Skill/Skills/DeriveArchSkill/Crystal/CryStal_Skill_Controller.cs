/*
 * Drives a crystal projectile of the player's crystal skill. Start takes the first entry of the
 * skill's target list. Update steers the crystal toward that enemy's crystal point until something
 * is hit. On any trigger the crystal stops, sticks to what it touched, and treats a non-Enemy hit
 * as ground. The skill's current element then picks an animation and, for enemy hits, deals damage
 * with a bonus rate when the enemy already has that element's ailment; thunder also spawns a
 * strike effect. Finally the sprite fades and the object is destroyed.
 */
using System.Collections;
using UnityEngine;
using System.Linq;

public class CryStal_Skill_Controller : MonoBehaviour
{
    /// <summary>
    /// Starts as the skill's first target, then is replaced by the Enemy on whatever the trigger
    /// hit, which is null for a non-enemy collider.
    /// </summary>
    public Enemy target;

    private float trackingSpeed;
    public Player player;

    // Component
    private Animator anim;
    private Rigidbody2D rb;
    private CircleCollider2D circleCollider;
    private SpriteRenderer spriteRenderer;

    [Header("Crystal Existance")]
    private float currentColorAlpha;
    private Color currentColor;
    [SerializeField] private float colorLosingSpeed;

    [Header("Strike effect")]
    public GameObject thunderPrefab;

    [Header("Collision info")]
    public bool groundCollision;
    public bool entityCollision;

    private void Awake()
    {
        anim = GetComponentInChildren<Animator>();
        rb = GetComponent<Rigidbody2D>();
        circleCollider = GetComponent<CircleCollider2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        player = PlayerManager.instance.player;

        // Index 0 is read without a count check, so the list must hold at least one enemy when the
        // crystal starts.
        target = SkillManager.instance.crystal.targets[0]; 

        groundCollision = false;
        entityCollision = false;
    }

    void Update()
    {
        if (entityCollision)
        {
            return;
        }

        if (groundCollision)
        {
            return;
        }

        transform.position = Vector2.MoveTowards(transform.position, target.pastCrystalGenerateTransform.transform.position, trackingSpeed * Time.deltaTime);
        // Points the right axis from the target toward the crystal, so the sprite's right side
        // faces away from the target.
        transform.right = transform.position - target.pastCrystalGenerateTransform.transform.position;
    }

    public void SetupCrystal(float _trackingSpeed, Color _currentColor)
    {
        trackingSpeed = _trackingSpeed;
        currentColor = _currentColor;

        // This colour's alpha is where CrystalDisappear's fade begins.
        spriteRenderer.color = currentColor;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // 檢測碰撞結果
        target = collision.GetComponent<Enemy>();

        // 碰到敌人后
        circleCollider.enabled = false;
        // Kinematic with all constraints frozen stops physics from moving the crystal. Parenting
        // to the hit object then makes it ride along.
        rb.isKinematic = true;
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        transform.parent = collision.transform;


        // Must run before CalculateEffect, which branches on groundCollision and reads
        // target.stats.
        CheckCollisionResult();
        CalculateEffect();

        StartCoroutine(CrystalDisappear());
    }

    // 檢測碰撞結果
    private void CheckCollisionResult()
    {
        if (target == null)
        {
            groundCollision = true;
            return;
        }

        entityCollision = true;
    }

    private void CalculateEffect()
    {
        // 冰元素
        if (player.skill.crystal.elementsType == ElementsType.Frozen)
        {
            anim.SetTrigger("Frozen");

            if (groundCollision)
            {
                return;
            }

            // 造成傷害
            if (target.stats.isFrozen)
            {
                // The bonus is the sum of the first currentIndex + 2 crystalRate entries. For
                // example, currentIndex 0 with rates {0.1, 0.2, 0.3, 0.4} adds 0.3.
                player.playerStats.ConductControlAndDamage(target.stats, player.skill.crystal.damageKind,
                    player.skill.crystal.crystalBaseRate + player.skill.crystal.crystalRate.Take(player.skill.crystal.currentIndex + 2).Sum(), DamageType.Frozen);
            }
            else
            {
                player.playerStats.ConductControlAndDamage(target.stats, player.skill.crystal.damageKind,
                    player.skill.crystal.crystalBaseRate, DamageType.Frozen);
            }

            // Stopping first restarts the sound instead of layering it.
            AudioManager.instance?.StopSFX(27);
            AudioManager.instance?.PlaySFX(27, transform);
        } // 雷元素
        else if (player.skill.crystal.elementsType == ElementsType.Thundered)
        {
            anim.SetTrigger("Thundered");

            // A ground hit only plays the animation, with no strike effect or damage.
            if (groundCollision)
            {
                return;
            }

            // 雷击特效：相当于每次触发都放Buff特效
            GameObject newThunder = Instantiate(thunderPrefab, transform.position, Quaternion.identity);
            newThunder.GetComponent<Thunder_Skill_Controller>().SetupThunder(player, target);

            // 造成傷害
            if (target.stats.isThundered)
            {
                // Takes 4 − (currentIndex + 2) entries instead. With the same rates, currentIndex
                // 0 takes two entries, 0.3, and currentIndex 1 takes one entry, 0.1.
                player.playerStats.ConductControlAndDamage(target.stats, player.skill.crystal.damageKind,
                    player.skill.crystal.crystalBaseRate + player.skill.crystal.crystalRate.Take(4 - (player.skill.crystal.currentIndex + 2)).Sum(), DamageType.Thunder);
            }
            else
            {
                player.playerStats.ConductControlAndDamage(target.stats, player.skill.crystal.damageKind,
                    player.skill.crystal.crystalBaseRate, DamageType.Thunder);
            }
        } // 火元素
        else if (player.skill.crystal.elementsType == ElementsType.Fired)
        {
            anim.SetTrigger("Fired");

            if (groundCollision)
            {
                return;
            }

            // 造成傷害
            if (target.stats.isFired)
            {
                // The bonus is the mean of all crystalRate entries, which is 0.25 for {0.1, 0.2,
                // 0.3, 0.4}.
                player.playerStats.ConductControlAndDamage(target.stats, player.skill.crystal.damageKind,
                    player.skill.crystal.crystalBaseRate + player.skill.crystal.crystalRate.Sum() / player.skill.crystal.crystalRate.Count(), DamageType.Fired);
            }
            else
            {
                player.playerStats.ConductControlAndDamage(target.stats, player.skill.crystal.damageKind,
                    player.skill.crystal.crystalBaseRate, DamageType.Fired);
            }

            // Shifts the animation child only for the fire effect.
            anim.transform.localPosition = new Vector2(-0.25f, 0.0f);
            AudioManager.instance?.StopSFX(26);
            AudioManager.instance?.PlaySFX(26, transform);
        }
    }

    private IEnumerator CrystalDisappear()
    {
        currentColorAlpha = spriteRenderer.color.a;

        while (currentColorAlpha > 0.05f)
        {
            currentColorAlpha -= Time.deltaTime * colorLosingSpeed;
            // The fade resets RGB to white, dropping the tint set in SetupCrystal. For example,
            // from alpha 1 with colorLosingSpeed 2 it lasts about 0.475 s.
            spriteRenderer.color = new Color(1, 1, 1, currentColorAlpha);
            yield return null;
        }

        spriteRenderer.color = new Color(1, 1, 1, 0.0f);

        // Destroyed as soon as alpha reaches zero, with no delay.
        Destroy(gameObject);
    }
}
