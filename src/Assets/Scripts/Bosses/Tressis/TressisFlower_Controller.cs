/*
 * Drives a flower projectile for the Tressis boss. SetupFlower stores the boss and a target
 * transform read from `boss.theresa`. Update then slides the flower toward that transform until it
 * touches something. The flower fades in on Start. Any later trigger hit disables its collider,
 * fires the light fade-out animation and runs FadeOut, which waits for the fade-in to finish,
 * fades to zero and destroys the object. Touching the player applies the boss's second skill as
 * fire damage. Touching a Theresa heals her and the boss by a share of their maximum health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TressisFlower_Controller : MonoBehaviour
{
    /// <summary>
    /// Set only by SetupFlower. While it is null, any trigger just fades the flower out, with no
    /// damage, sound or healing.
    /// </summary>
    private Tressis boss;

    [Header("Move info")]
    [SerializeField] private bool hasReached;
    [SerializeField] private Transform targetTransform;
    [SerializeField] private float moveSpeed;

    [Header("Fade info")]
    private bool isFadingIn = true;
    [SerializeField] private float colorGettingSpeed;
    [SerializeField] private float colorLosingSpeed;
    /// <summary>
    /// Alpha the sprite was authored with, captured in Start. The fade-in climbs to it and the
    /// fade-out starts from it.
    /// </summary>
    [SerializeField] private float colorAlpha;
    [SerializeField] private float currentAlphaFadeIn;
    [SerializeField] private float currentAlphaFadeOut;

    public SpriteRenderer spriteRenderer { get; private set; }
    public CircleCollider2D circleCollider { get; private set; }
    public Animator animator { get; private set; }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        circleCollider = GetComponent<CircleCollider2D>();
        animator = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        // Capture the authored alpha before the fade overwrites the sprite colour, then begin from
        // fully transparent.
        colorAlpha = spriteRenderer.color.a;
        currentAlphaFadeIn = 0.0f;
        currentAlphaFadeOut = colorAlpha;

        StartCoroutine(FadeIn());
    }

    private void Update()
    {
        if (!hasReached)
        {
            // MoveTowards caps each step at moveSpeed × deltaTime, so the speed does not depend on
            // frame rate and the flower never overshoots. The target position is re-read every
            // frame, so a moving target is followed.
            transform.position = Vector2.MoveTowards(transform.position, targetTransform.position, moveSpeed * Time.deltaTime);
        }
    }

    // 設置BOSS的引用，以知道花飛向的位置
    public void SetupFlower(Tressis _boss)
    {
        boss = _boss;
        // Called after spawning. Update reads targetTransform every frame, so it must be assigned
        // before the first Update.
        targetTransform = boss.theresa.pastCrystalGenerateTransform;
    }

    public virtual IEnumerator FadeIn()
    {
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
        // Blocks until FadeIn clears isFadingIn, so the fade-out always starts from the full
        // authored alpha.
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

        // Removal comes 0.25 s after alpha reaches zero.
        Destroy(gameObject, 0.25f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.GetComponent<Player>();
        Theresa theresa = collision.GetComponent<Theresa>();

        if (boss == null)
        {
            // Disabling the collider first stops further overlaps from re-entering this handler
            // and starting another fade.
            circleCollider.enabled = false;

            StartCoroutine(FadeOut());
            animator.SetTrigger("LightFadeOut");
            return;
        }

        if (player != null)
        {
            hasReached = true;

            circleCollider.enabled = false;

            StartCoroutine(FadeOut());
            animator.SetTrigger("LightFadeOut");

            // A true result plays the boss's miss sound 0.2 above its base pitch. False plays the
            // flower-hit sound with a random ±0.1 pitch spread.
            if (boss.enemyStats.ConductControlAndDamage(player.playerStats, boss.skillTwoDamageKind, boss.skillTwoRate, DamageType.Fired)) // 造成伤害
            {
                boss.PlaySFX(boss.missSound, boss.originalMissSoundPitch + 0.2f); // 開始播放Miss音效
                
            }
            else
            {
                boss.flowerHitPlayerSound.pitch = boss.flowerHitPlayerSoundPitch + Random.Range(-0.1f, 0.1f);
                boss.flowerHitPlayerSound.Play();
            }
        }
        else if (theresa != null)
        {
            boss.hitTheresaSound.pitch = boss.hitTheresaSoundPitch + Random.Range(-0.1f, 0.1f);
            boss.hitTheresaSound.Play();

            // Notifies the boss that the flower arrived before this flower disables itself and
            // fades.
            boss.TheresaGetFlower();
            hasReached = true;

            circleCollider.enabled = false;

            StartCoroutine(FadeOut());
            animator.SetTrigger("LightFadeOut");

            // 恢复生命值
            theresa.enemyStats.IncreaseHealthBy((int)Mathf.Ceil(boss.recoveryRate * theresa.enemyStats.maxHealth.GetValue()));
            boss.enemyStats.IncreaseHealthBy((int)Mathf.Ceil(boss.recoveryRate * boss.enemyStats.maxHealth.GetValue()));
        }
    }
}
