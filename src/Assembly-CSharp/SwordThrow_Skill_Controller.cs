/*
 * Drives a thrown sword through flight, impact and return to the player, with its behaviour chosen
 * by the sword type given to SetupSword, which must set type, velocity and bounce count before
 * OnTriggerEnter2D reads them. Update counts down a lifetime that starts the fade-out, points the
 * sword along its velocity while canRotate holds, pulls it toward the player's attackCheck once
 * isReturning is set, and steps a bounce sword that has hit an enemy through the enemies list.
 * OnTriggerEnter2D pins the sword through CollisionRelated, deals damage by type, and fills the
 * enemies list on the first bounce hit. ReturnSword and SwordFallDown undo the pinning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordThrow_Skill_Controller : MonoBehaviour
{
    /// <summary>
    /// Set only in SetupSword and selects the branches in Update, OnTriggerEnter2D,
    /// CollisionRelated and SwordDisappear; SwordDisappear also compares it with Regular by enum
    /// order.
    /// </summary>
    private SwordType swordType;
    [SerializeField] private Animator anim;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private CircleCollider2D circleCollider;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Player player;
    /// <summary>
    /// The Enemy on the most recent trigger collider, or null when that collider has none.
    /// </summary>
    public Enemy enemy;
    /// <summary>
    /// While true, Update turns the sprite to face along rb.velocity; cleared when the sword is
    /// pinned.
    /// </summary>
    public bool canRotate;
    /// <summary>
    /// 剑刺中的敌人冻结的时间
    /// </summary>
    private float freezeDuration;
    /// <summary>
    /// 如果是坠落剑，那就有受重力影响，这个就是剑坠落时下坠速度。
    /// </summary>
    [SerializeField] private float fallingGravity;

    [Header("Hit Something Sound")]
    public AudioSource hitSound;

    [Header("InfSword info")]
    /// <summary>
    /// 消失速度
    /// </summary>
    [SerializeField] private float colorLosingSpeed;
    /// <summary>
    /// 存在时间
    /// </summary>
    [SerializeField] private float existTime;
    /// <summary>
    /// 真正的存在时间计时
    /// </summary>
    [SerializeField] private float existTimer;

    [Header("BouncySword info")]
    /// <summary>
    /// 因为只有投掷时碰到的才是弹射目标，所以用这个来判断
    /// </summary>
    [SerializeField] private bool hasHitEnemy;
    /// <summary>
    /// 如果是返回状态，那么就不继续进行追踪逻辑
    /// </summary>
    [SerializeField] private bool isReturning;
    /// <summary>
    /// 返回速度
    /// </summary>
    [SerializeField] private float returningSpeed;
    /// <summary>
    /// 检测弹射目标范围
    /// </summary>
    [SerializeField] private float enemyCheckRadius;
    /// <summary>
    /// 检测弹射目标的图层
    /// </summary>
    [SerializeField] private LayerMask whatIsEnemy;
    /// <summary>
    /// 弹射探测中敌人列表
    /// </summary>
    public List<Transform> enemies;
    /// <summary>
    /// 弹射数量
    /// </summary>
    public int amountOfBouncy;
    /// <summary>
    /// 弹射速度
    /// </summary>
    public float bouncySpeed;
    /// <summary>
    /// Index into enemies of the next bounce target; it starts at 1 and wraps to 0 past the end, so
    /// on the first pass entry 0 is visited last.
    /// </summary>
    public int indexOfEnemies = 1;

    private void Awake()
    {
        // Components are fetched here, replacing inspector values, so they exist before SetupSword
        // writes to rb.
        anim = GetComponentInChildren<Animator>();
        rb = GetComponent<Rigidbody2D>();
        circleCollider = GetComponent<CircleCollider2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        // Replaces any inspector value with the player from the PlayerManager singleton.
        player = PlayerManager.instance.player;
        anim.SetBool("Rotation", true);
        canRotate = true;
        existTimer = existTime;
    }

    private void Update()
    {
        existTimer -= Time.deltaTime;
        if (existTimer < 0)
        {
            // Infinity keeps this branch from firing again, so the fade coroutine is started only
            // once by the timer.
            existTimer = Mathf.Infinity;
            StartCoroutine(SwordDisappear());
        }
        if (canRotate)
        {
            transform.right = rb.velocity;
        }
        if (isReturning)
        {
            // Moves the transform directly at returningSpeed units per second; within 1 unit of
            // attackCheck the sprite is hidden and CatchSword is called.
            transform.position = Vector2.MoveTowards(transform.position, player.attackCheck.position, returningSpeed * Time.deltaTime);
            if (Vector2.Distance(player.attackCheck.position, transform.position) < 1)
            {
                spriteRenderer.color = new Color(1, 1, 1, 0);
                player.CatchSword();
            }
        }
        // Bounce tracking runs only after a first enemy hit and stops once the sword is returning.
        if (swordType == SwordType.BounceSword && !isReturning && hasHitEnemy)
            TrackSwordLogic();
    }

    /// <summary>
    /// 剑弹射时敌人列表的逻辑处理。
    /// 会删除已死亡敌人，
    /// 判断当前敌人列表是不是已无敌人了，那就返回，
    /// 没有敌人继续弹射时那就找到下个应该去的敌人，没了那就返回
    /// </summary>
    private void TrackSwordLogic()
    {
        // One entry or fewer leaves no other target; amountOfBouncy below zero means the bounces
        // are spent. With amountOfBouncy 3 the sword hits at 3, 2, 1 and 0, then returns at -1.
        if (enemies.Count <= 1)
            ReturnSword();
        if (amountOfBouncy < 0)
            ReturnSword();

        // Either ReturnSword call above sets isReturning, so tracking stops in the same frame.
        if (isReturning)
            return;

        if (swordType == SwordType.BounceSword && enemies.Count > 1)
        {
            // Destroyed enemies compare equal to null; the entry is dropped, the index wrapped if
            // it now points past the end, and the move retried next frame.
            if (enemies[indexOfEnemies] == null)
            {
                enemies.RemoveAt(indexOfEnemies);
                if (indexOfEnemies > enemies.Count - 1)
                    indexOfEnemies = 0;
                return;
            }
            transform.position = Vector2.MoveTowards(transform.position, enemies[indexOfEnemies].transform.position, bouncySpeed * Time.deltaTime);
            // Within 0.5 units counts as reaching the target.
            if (Vector2.Distance(transform.position, enemies[indexOfEnemies].transform.position) < 0.5f)
            {
                rb.velocity = new Vector2(0, 0);
                // List entries are enemies' pastCrystalGenerateTransform, so the Enemy is found
                // through the parent chain.
                Enemy newEnemy = enemies[indexOfEnemies].GetComponentInParent<Enemy>();
                // The rate falls as bounces are used: with base 1, increase 0.2 and amountOfBouncy
                // 3, the hits use 1.6, 1.4, 1.2 and 1.0.
                bool isMissed =  player.playerStats.ConductControlAndDamage(newEnemy.enemyStats, 
                    player.skill.swordThrow.damageKind, 
                    player.skill.swordThrow.bouncyBaseRate + player.skill.swordThrow.bouncyIncreaseRate * amountOfBouncy, DamageType.SwordFly);
                if (isMissed)
                {
                    newEnemy.PlaySFX(newEnemy.missSound, newEnemy.originalMissSoundPitch);
                } else
                {
                    PlaySwordHitEnemySound(enemies[indexOfEnemies].GetComponentInParent<Enemy>().GetWasHitSound());
                }
                // With three entries the index runs 1, 2, 0, 1 and so on.
                indexOfEnemies++;
                amountOfBouncy--;
                if (indexOfEnemies > enemies.Count - 1)
                    indexOfEnemies = 0;
            }
        }
    }

    public void SetupSword(SwordType _swordType, Vector2 _dir, float _gravityScale, float _freezeDuration, int _amountOfBouncy, float _bouncySpeed)
    {
        swordType = _swordType;
        // The direction is used as the velocity as given, so its length is the launch speed.
        rb.velocity = new Vector2(_dir.x, _dir.y);
        rb.gravityScale = _gravityScale;
        freezeDuration = _freezeDuration;

        amountOfBouncy = _amountOfBouncy;
        bouncySpeed = _bouncySpeed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        bool isMissed = false;

        enemy = collision.GetComponent<Enemy>();
        // Runs for every collider, enemy or not, so walls and ceilings also pin the sword.
        CollisionRelated(collision, enemy);

        // Deal damage and play sound if hit an Enemy
        if (enemy != null)
        {
            hasHitEnemy = true;
            if (swordType == SwordType.InfSword)
            {
                // The infinite sword also freezes the enemy for freezeDuration through the enemy's
                // FreezeTimeFor coroutine.
                enemy.StartCoroutine("FreezeTimeFor", freezeDuration);
            }

            // Calculate player's damage
            if (isReturning)
            {
                // A returning sword hits harder the more bounces it has spent: with
                // maxAmountBouncy 3 and amountOfBouncy -1, the increase rate is applied 4 times.
                isMissed =  player.playerStats.ConductControlAndDamage(enemy.stats, player.skill.swordThrow.damageKind, 
                    player.skill.swordThrow.bouncyReturnBaseRate + player.skill.swordThrow.bouncyReturnIncreaseRate * (player.skill.swordThrow.maxAmountBouncy - amountOfBouncy), DamageType.Regular);
            }
            else
            {
                if (swordType == SwordType.BounceSword) //If it is a bounce sword
                {
                    isMissed = player.playerStats.ConductControlAndDamage(enemy.enemyStats, player.skill.swordThrow.damageKind, player.skill.swordThrow.bouncyBaseRate + player.skill.swordThrow.bouncyIncreaseRate * amountOfBouncy, DamageType.SwordFly);
                }
                if (swordType == SwordType.LightingSword) // If it is a lighting sword
                {
                    isMissed =  player.playerStats.ConductControlAndDamage(enemy.enemyStats, player.skill.swordThrow.damageKind, player.skill.swordThrow.lightRate, DamageType.SwordFly);
                }
                else if (swordType == SwordType.InfSword) // If it is an infinite sword
                {
                    // Last hit will incease the current rate.
                    isMissed = player.playerStats.ConductControlAndDamage(enemy.enemyStats, player.skill.swordThrow.damageKind, 
                        player.skill.swordThrow.infRate + player.skill.swordThrow.infCombos * player.skill.swordThrow.infIncreaserate, DamageType.SwordFly);
                    // Each hit raises the combo by one up to maxInfCombos; the count lives on the
                    // skill, so it outlasts this sword.
                    player.skill.swordThrow.infCombos = Mathf.Min(player.skill.swordThrow.maxInfCombos, player.skill.swordThrow.infCombos + 1);
                }
            }

            if (isMissed)
            {
                enemy.PlaySFX(enemy.missSound, enemy.originalMissSoundPitch);
            } else
            {
                PlaySwordHitEnemySound(enemy.GetWasHitSound());
            }

            // Register enemies if it is bouncy sword
            if (swordType == SwordType.BounceSword && enemies.Count <= 0)
            {
                // Filled only while the list is empty, so only the first enemy hit registers
                // targets, including the struck enemy when it lies in range.
                Collider2D[] nearEnemies = Physics2D.OverlapCircleAll(transform.position, enemyCheckRadius, whatIsEnemy);

                foreach (Collider2D collider in nearEnemies)
                {
                    Enemy nearEnemy = collider.GetComponent<Enemy>();
                    if (nearEnemy != null)
                        enemies.Add(nearEnemy.pastCrystalGenerateTransform);
                }
            }
        }

        if (swordType == SwordType.InfSword)
        {
            // The infinite sword fades after any contact, not only enemy hits.
            StartCoroutine(SwordDisappear());
        }
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ceiling"))
        {
            // On a ceiling the sword moves onto the Ceiling layer and drops under fallingGravity.
            gameObject.layer = LayerMask.NameToLayer("Ceiling");
            SwordFallDown();
        }
    }

    /// <summary>
    /// If the sword is not returning, it will stick to whoever it hits and makes it unmoveable
    /// </summary>
    private void CollisionRelated(Collider2D collision, Enemy enemy)
    {
        if (swordType == SwordType.BounceSword)
        {
            // A bounce sword loses gravity on any contact so it does not fall while moving between
            // enemies.
            rb.gravityScale = 0;
        }
        if (!isReturning)
        {
            // Outside a return, the sword stops turning, stops triggering and is frozen in place.
            canRotate = false;
            circleCollider.enabled = false;

            rb.isKinematic = true;
            rb.constraints = RigidbodyConstraints2D.FreezeAll;

            if (swordType == SwordType.BounceSword && enemy != null)
            {
                // A bounce sword that hit an enemy stays unparented so TrackSwordLogic can move it
                // along the enemies list.
                return;
            }

            anim.SetBool("Rotation", false);
            // Parents the sword to the hit object's SwordParent child; when there is none, Find
            // gives null and the sword stays unparented.
            transform.parent = collision.transform.Find("SwordParent");

            if (swordType == SwordType.LightingSword)
            {
                InGame_UI.instance.SetSwordSkillRelatedImageZero();
            }
        }
    }

    public void ReturnSword()
    {
        canRotate = true;
        rb.isKinematic = false;
        rb.gravityScale = 0;
        rb.constraints = RigidbodyConstraints2D.None;
        transform.parent = null;
        // The collider comes back when more than one enemy was registered or no enemy was hit,
        // letting the returning sword deal return damage; after a single-enemy hit it stays off.
        if (enemies.Count > 1)
        {
            circleCollider.enabled = true;
        } else if (!hasHitEnemy)
        {
            circleCollider.enabled = true;
        }
        isReturning = true;
        anim.SetBool("Rotation", true);
        // Velocity is cleared because Update moves the returning sword by position.
        rb.velocity = new Vector2(0, 0);
    }

    public void SwordFallDown()
    {
        anim.SetBool("Rotation", true);
        canRotate = true;
        rb.isKinematic = false;
        rb.constraints = RigidbodyConstraints2D.None;
        transform.parent = null;
        rb.gravityScale = fallingGravity;
        // The collider is re-enabled so the falling sword can trigger again.
        circleCollider.enabled = true;
    }

    /// <summary>
    /// Alpha drops by colorLosingSpeed per second until it is 0.05 or less, then is forced to 0;
    /// with speed 2 from alpha 1 that takes about 0.475 seconds. The sword is handed back if the
    /// player lacks one and the type is above Regular, and the object is destroyed 0.25 seconds
    /// later.
    /// </summary>
    private IEnumerator SwordDisappear()
    {
        float swordColorAlpha = spriteRenderer.color.a;
        while (swordColorAlpha > 0.05f)
        {
            swordColorAlpha -= Time.deltaTime * colorLosingSpeed;
            spriteRenderer.color = new Color(1, 1, 1, swordColorAlpha);
            yield return null;
        }
        spriteRenderer.color = new Color(1, 1, 1, 0);
        if (!player.hasSword && swordType > SwordType.Regular)
        {
            player.hasSword = true;
        }
        if (swordType == SwordType.LightingSword)
        {
            InGame_UI.instance.SetSwordSkillRelatedImageZero();
        }
        Destroy(this.gameObject, 0.25f);
    }

    private void OnDrawGizmos()
    {
        // Shows the bounce-target search radius in the editor.
        Gizmos.DrawWireSphere(transform.position, enemyCheckRadius);
    }

    public void PlaySwordHitEnemySound(AudioSource _sound)
    {
        if (hitSound != null)
        {
            // Stops the previously used source before switching to the new enemy's source.
            hitSound.Stop();
        }
        hitSound = _sound;
        // The pitch is raised on the enemy's own AudioSource, so it climbs by 0.1 with each hit
        // that uses it.
        hitSound.pitch += 0.1f;
        AudioManager.instance?.PlaySFX(hitSound, transform, hitSound.pitch);
    }
}
