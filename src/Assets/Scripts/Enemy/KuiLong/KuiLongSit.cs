/*
 * Plays an entrance for the boss's sit sprite. The sprite first fades out from its starting alpha,
 * then slides toward a point 0.6 units below the boss's y position at sitMoveSpeed. On arrival it
 * fades back to the original alpha and disables itself. Update runs this order using the
 * totallyFadeOut and alreadyArrive flags, while the FadeOut and FadeIn coroutines change the
 * sprite colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuiLongSit : MonoBehaviour
{
    [SerializeField] private float sitMoveSpeed; //坐姿时向上移动速度
    [SerializeField] private bool alreadyArrive; //已到达出现位置=》开始show stuff
    [SerializeField] private bool totallyFadeOut; //已经做完Physics改动。
    [SerializeField] private Vector2 targetPosition;

    private KuiLong boss;
    private SpriteRenderer sr;

    [Header("Fade info")]
    [SerializeField] private float colorGettingSpeed;
    [SerializeField] private float colorLosingSpeed;
    [SerializeField] private float colorAlpha;
    private float currentAlphaFadeIn;
    private float currentAlphaFadeOut;

    private Coroutine fadeInCoroutine;

    private void Awake()
    {
        boss = GetComponentInParent<KuiLong>();
        sr = GetComponentInChildren<SpriteRenderer>();
    }

    private void Start()
    {
        // The starting alpha is the fade-in target; both fades rebuild the colour as white with
        // the new alpha.
        colorAlpha = sr.color.a;
        currentAlphaFadeIn = 0;
        currentAlphaFadeOut = colorAlpha;
        alreadyArrive = false;
        totallyFadeOut = false;

        // Keeps this object's own x; only y changes, to 0.6 below the boss.
        targetPosition = new Vector2(transform.position.x, boss.transform.position.y - 0.6f);

        StartCoroutine(FadeOut());
    }


    private void Update()
    {
        // Nothing moves until FadeOut has finished.
        if (!totallyFadeOut) { return; }

        if (!alreadyArrive)
        {
            transform.position =
                Vector2.MoveTowards(transform.position, targetPosition, sitMoveSpeed * Time.deltaTime);
            // MoveTowards never overshoots the target, so the 0.01-unit arrival check is reached.
            if (Vector2.Distance(targetPosition, transform.position) < 0.01f)
            {
                alreadyArrive = true;
            }
        }
        else
        {
            // Started only once; FadeIn disables this component when done, which stops Update.
            if (fadeInCoroutine == null)
            {
                fadeInCoroutine = StartCoroutine(FadeIn());
            }
        }
    }

    public virtual IEnumerator FadeIn()
    {
        // Stops 0.05 short of the target and then snaps to it. Example: target 1 and speed 2 take
        // about 0.48 s to pass 0.95, then alpha is set to 1.
        while (currentAlphaFadeIn < colorAlpha - 0.05f)
        {
            currentAlphaFadeIn += Time.deltaTime * colorGettingSpeed;
            sr.color = new Color(1f, 1f, 1f, currentAlphaFadeIn);
            yield return null;
        }
        sr.color = new Color(1f, 1f, 1f, colorAlpha);
        currentAlphaFadeIn = 0;

        this.enabled = false;
    }

    public virtual IEnumerator FadeOut()
    {
        // Stops once alpha is at or below 0.05, then sets it to zero and resets the counter to the
        // starting alpha for a later fade.
        while (currentAlphaFadeOut > 0.05f)
        {
            currentAlphaFadeOut -= Time.deltaTime * colorLosingSpeed;
            sr.color = new Color(1f, 1f, 1f, currentAlphaFadeOut);
            yield return null;
        }
        sr.color = new Color(1f, 1f, 1f, 0f);
        currentAlphaFadeOut = colorAlpha;

        totallyFadeOut = true;
    }
}
