/*
 * Fires an ice-fire projectile for the player. SetUpIceFire stores the player stats through the
 * base class, along with the direction. Start sends the projectile horizontally with gravity off
 * and begins fading at once. The object is destroyed one second after it becomes invisible. Each
 * Enemy it touches receives both the fired and frozen ailments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceFire_Controller : ItemEffect_Controller
{
    [Header("Generate info")]
    [SerializeField] private float speed;
    [SerializeField] private float facingRight;

    [Header("Disappear info")]
    [SerializeField] private float colorLosingSpeed;
    private float currentColorAlpha;

    public Rigidbody2D rb { get; private set; }
    public SpriteRenderer sr { get; private set; }

    public void SetUpIceFire(PlayerStats _playerStats, float _facingRight)
    {
        SetUp(_playerStats);
        // Must be set before Start, which reads it to choose the flip and velocity sign.
        facingRight = _facingRight;
    }

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        rb.gravityScale = 0;

        if (facingRight < 0)
        {
            transform.Rotate(0, 180, 0);
        }

        rb.velocity = new Vector2(speed * facingRight, 0.0f);

        currentColorAlpha = sr.color.a;

        // Fading starts immediately, so the visible travel distance depends on both
        // colorLosingSpeed and speed.
        StartCoroutine(FadeOut());
    }
    public virtual IEnumerator FadeOut()
    {
        // 淡出
        while (currentColorAlpha > 0.05f)
        {
            currentColorAlpha -= Time.deltaTime * colorLosingSpeed;
            sr.color = new Color(1, 1, 1, currentColorAlpha);
            yield return null;
        }

        sr.color = new Color(1, 1, 1, 0.0f);

        Destroy(gameObject, 1.0f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Enemy enemy = collision.GetComponent<Enemy>();

        if (enemy != null)
        {
            // No collider is disabled here, so the projectile passes through and affects every
            // enemy it overlaps.
            enemy.enemyStats.ApplyFiredAilment();
            enemy.enemyStats.ApplyFrozenAilment();
            AudioManager.instance?.StopSFX(26);
            AudioManager.instance?.PlaySFX(26, null);
        }
    }
}
