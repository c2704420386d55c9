/*
 * A hit flash effect. SetupHit stores a color, Start applies it and uses its alpha as the fade's
 * starting point, and FadeOut lowers the alpha until it is near zero and then destroys the object.
 * Callers shown here call SetupHit right after Instantiate, which is before Start runs for the new
 * object.
 */
using System.Collections;
using UnityEngine;

public class Hit_Controller : MonoBehaviour
{
    // 考虑到可能会多次使用，所以要设计的可供更改，不写死
    private Color currentColor;

    [Header("Fade info")]
    [SerializeField] private float colorAlpha;
    [SerializeField] private float colorLosingSpeed;
    [SerializeField] private float currentAlphaFadeOut;

    public SpriteRenderer spriteRenderer { get; private set; }
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        // If SetupHit was never called, currentColor is default(Color), which has zero alpha, so
        // the fade starts from 0.
        spriteRenderer.color = currentColor;
        colorAlpha = spriteRenderer.color.a;
        currentAlphaFadeOut = colorAlpha;
    }

    // 重设颜色的函数
    public void SetupHit(Color _color)
    {
        currentColor = _color;
    }
    

    // 不透明度从 current  -> 0 的过程
    private void StartFadeOut()
    {
        // The fade is started only through this method, not from Start.
        StartCoroutine(FadeOut());
    }

    public virtual IEnumerator FadeOut()
    {
        while (currentAlphaFadeOut > 0.05f)
        {
            // Example: alpha 1 and speed 2 pass the 0.05 cut-off in about 0.475 seconds.
            currentAlphaFadeOut -= Time.deltaTime * colorLosingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeOut);
            yield return null;
        }

        // 当进入这一行，说明粒子真正的消失了
        {
            // Forces alpha to exactly 0, since the loop exits at some value at or below 0.05.
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
            currentAlphaFadeOut = 0f;

            // 对象销毁
            Destroy(gameObject, 0.05f);
        }
    }
}
