/*
 * Drives a straight-flying sword projectile shared by the Tressis boss and the Shade elite. One of
 * the SetupSword overloads records the owner and copies its facing. Start then flips the sprite if
 * needed, sets a level horizontal velocity and fades the sword in. When the player is touched, the
 * owner's hit effect spawns on the player, the owner's first-skill damage is applied, the collider
 * is disabled and FadeOut runs. A miss plays the owner's miss sound, while a hit plays this
 * sword's own hit sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TressisSword_Controllers : MonoBehaviour
{
    /// <summary>
    /// The trigger handler checks boss before elite, so if both were set the boss's prefab, stats
    /// and sounds would be used.
    /// </summary>
    private Tressis boss;
    private Shade elite;

    [Header("Sound Effects")]
    [SerializeField] private AudioSource hitPlayerSound;
    /// <summary>
    /// Overwritten in Start with the AudioSource's own pitch. Each hit then randomises around that
    /// fixed base instead of drifting from the previous random pitch.
    /// </summary>
    [SerializeField] private float hitPlayerSoundPitch;

    [Header("Generate info")]
    [SerializeField] private float speed;
    /// <summary>
    /// Sign of the flight direction. A negative value rotates the sword 180° about Y and sends the
    /// velocity left. Its magnitude also scales the speed.
    /// </summary>
    [SerializeField] private float facingRight;

    [Header("Fade info")]
    private bool isFadingIn = true;
    [SerializeField] private float colorGettingSpeed;
    [SerializeField] private float colorLosingSpeed;
    [SerializeField] private float colorAlpha;
    [SerializeField] private float currentAlphaFadeIn;
    [SerializeField] private float currentAlphaFadeOut;

    public SpriteRenderer spriteRenderer { get; private set; }
    public Rigidbody2D rb { get; private set; }
    public PolygonCollider2D polygonCollider { get; private set; }

    private void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        polygonCollider = GetComponent<PolygonCollider2D>();
    }

    private void Start()
    {
        // Gravity is zeroed so the sword flies level at the constant velocity set below.
        rb.gravityScale = 0;

        if (facingRight < 0)
        {
            transform.Rotate(0, 180, 0);
        }

        colorAlpha = spriteRenderer.color.a;
        currentAlphaFadeIn = 0.0f;
        currentAlphaFadeOut = colorAlpha;

        // For example, speed 12 with facingRight -1 gives a velocity of (-12, 0).
        rb.velocity = new Vector2(speed * facingRight, 0.0f);

        StartCoroutine(FadeIn());

        hitPlayerSoundPitch = hitPlayerSound.pitch;
    }

    // 为BOSS设置
    public void SetupSword(Tressis _boss)
    {
        boss = _boss;
        // Must be called before Start runs, because Start reads facingRight to choose the flip and
        // the velocity direction. The elite overload has the same requirement.
        facingRight = boss.facingRight;
    }

    // 为精英皮影设置
    public void SetupSword(Shade _elite)
    {
        elite = _elite;
        facingRight = elite.facingRight;
    }

    public virtual IEnumerator FadeIn()
    {
        // The loop stops 0.05 below colorAlpha and the assignment after it snaps to the exact
        // value. For example, colorAlpha 1 with colorGettingSpeed 4 takes about 0.24 s.
        isFadingIn = true;

        // 淡入
        while (currentAlphaFadeIn < colorAlpha - 0.05f)
        {
            currentAlphaFadeIn += Time.deltaTime * colorGettingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeIn);
            yield return null;
        }

        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, colorAlpha);
        currentAlphaFadeIn = colorAlpha;

        isFadingIn = false;
    }

    public virtual IEnumerator FadeOut()
    {
        // Waits for any running fade-in to finish, so the two coroutines never write alpha
        // together.
        while (isFadingIn)
        {
            yield return null;
        }

        while (currentAlphaFadeOut > 0.05f)
        {
            currentAlphaFadeOut -= Time.deltaTime * colorLosingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeOut);
            yield return null;
        }

        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0.0f);
        currentAlphaFadeOut = 0.0f;

        Destroy(gameObject, 0.25f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        bool isMiss = false;
        Player player = collision.GetComponent<Player>();

        // With no owner, touching anything fades the sword out. A player touched in that state
        // takes no damage, because both owner branches below are skipped.
        if (boss == null && elite == null)
        {
            polygonCollider.enabled = false;
            StartCoroutine(FadeOut());
        }

        if (player != null)
        {
            if (boss != null)
            {
                // 產生受傷特效
                GameObject hitPrefab = Instantiate(boss.tressisHit, player.playerCenterTransform.position, Quaternion.identity);
                hitPrefab.transform.parent = player.transform; // 设为玩家的子物体，使特效跟随玩家
                // Tints the spawned hit effect white through its Hit_Controller.
                hitPrefab.GetComponent<Hit_Controller>().SetupHit(Color.white);

                // The result decides the sound below: true plays the owner's miss sound.
                isMiss = boss.enemyStats.ConductControlAndDamage(player.playerStats, boss.skillOneDamageKind, boss.skillOneRate, DamageType.Regular);
                // Disabled after the first player hit, so the sword damages the player once and
                // then only fades.
                polygonCollider.enabled = false;
                StartCoroutine(FadeOut());
            }
            else if (elite != null)
            {
                // 產生受傷特效
                GameObject hitPrefab = Instantiate(elite.tressisHit, player.playerCenterTransform.position, Quaternion.identity);
                hitPrefab.transform.parent = player.transform; // 设为玩家的子物体，使特效跟随玩家
                hitPrefab.GetComponent<Hit_Controller>().SetupHit(Color.white);

                isMiss = elite.enemyStats.ConductControlAndDamage(player.playerStats, elite.skillOneDamageKind, elite.skillOneRate, DamageType.Regular);
                polygonCollider.enabled = false;
                StartCoroutine(FadeOut());
            }


            if (isMiss)
            {
                if (boss != null)
                {
                    boss.PlaySFX(boss.missSound, boss.originalMissSoundPitch + 0.2f); // 開始播放Miss音效
                }
                else if (elite != null)
                {
                    elite.PlaySFX(elite.missSound, elite.originalMissSoundPitch + 0.2f); // 開始播放Miss音效
                }

            }
            else
            {
                // Random ±0.1 around the base pitch captured in Start. For example, a base of 1
                // gives anywhere from 0.9 to 1.1.
                hitPlayerSound.pitch = hitPlayerSoundPitch + Random.Range(-0.1f, 0.1f);
                hitPlayerSound.Play();
            }
        }
    }
}
