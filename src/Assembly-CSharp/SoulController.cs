/*
 * A soul pickup: Setup stores a facing sign that Start uses to mirror the sprite, and touching a
 * Player resets the lost-soul count, hands soulAmount to the player and starts a fade that finally
 * destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoulController : MonoBehaviour
{
    public SpriteRenderer spriteRenderer { get; private set; }
    public int soulAmount;
    public float facingRight;
    public BoxCollider2D boxCollider;

    [Header("Fade info")]
    /// <summary>
    /// 渐变消失时的速度
    /// </summary>
    [SerializeField] private float colorLosingSpeed;
    /// <summary>
    /// 当前Alpha颜色值
    /// </summary>
    [SerializeField] private float currentAlphaFadeOut;



    public Coroutine coroutine;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        // The fade starts from the sprite's own alpha rather than from full opacity.
        currentAlphaFadeOut = spriteRenderer.color.a;
        // A negative facing sign mirrors the object by turning it 180 degrees around Y, so Setup
        // must run before Start.
        if (facingRight < 0)
            transform.Rotate(0, 180, 0);
    }

    public void Setup(float _facingRight)
    {
        facingRight = _facingRight;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Player>() != null)
        {
            GameManager.instance.lostSoulAmount = 0;
            PlayerManager.instance.GainSoul(soulAmount);
            // Keeping the started coroutine ensures only one fade runs even if the trigger fires
            // again.
            if (coroutine == null)
                coroutine = StartCoroutine(FadeOut());
        }
    }

    public virtual IEnumerator FadeOut()
    {
        // The collider is disabled first so no further trigger contacts happen while fading.
        boxCollider.enabled = false;

        // Example: alpha 1 with speed 2 at 60 frames per second drops about 0.033 per frame,
        // leaving the loop after about 29 frames, roughly half a second.
        while (currentAlphaFadeOut > 0.05)
        {
            currentAlphaFadeOut -= Time.deltaTime * colorLosingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeOut); ;
            yield return null;
        }
        // The loop stops at or below 0.05 and may overshoot below zero, so alpha is set to exactly
        // 0 before destroying.
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0);
        currentAlphaFadeOut = 0;
        Destroy(gameObject);
    }
}
