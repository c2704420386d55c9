/*
 * A summoned object tied to the Tressis and Theresa bosses. It fades in, casts a magic ball on a
 * cooldown timer, and grows the ball's size with each cast. It fades out and destroys itself once
 * both bosses have died. SetupCivilization must run before Update first reads the bosses, because
 * it stores them, subscribes to their death events and takes the damage stat and cooldown speed
 * from them. Each death callback clears its boss reference, which is how CivilizationController
 * detects that both are gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Civilization : MonoBehaviour
{
    private Tressis tressis;
    private Theresa theresa;

    [Header("Sound Effects")]
    public AudioSource generateSound;
    public AudioSource useSkillSound;
    public float useSkillSoundPitch;

    [Header("Hit FX")]
    public GameObject hit;

    [Header("Fade info")]
    private bool isFadingIn = true;  // 当前是否在fade in

    public float civilizationDamageMultiplier = 1.5f;
    [Header("Damage info")]
    public Stat civilizationDamage;

    [Header("Skill info")]
    public bool skillReady;
    public float skillCooldown;
    public float skillTimer;
    public float skillCooldownSpeed;
    [Space]
    public float skillBaseRate;
    public int currentImprovedTimes;
    public int maxImprovedTimes;
    public float onceSkillIncreasedRate;
    [Space]
    public GameObject civilizationMagicPrefab;

    // 消失相关
    private bool isFadingOut;   // 表示这个对象的动态是否是 fade out
    [SerializeField] private float colorGettingSpeed;
    [SerializeField] private float colorLosingSpeed;
    [SerializeField] private float colorAlpha;
    [SerializeField] private float currentAlphaFadeIn;
    [SerializeField] private float currentAlphaFadeOut;

    // 组件
    public SpriteRenderer spriteRenderer { get; private set; }
    public Animator animator { get; private set; }

    // Setup
    public void SetupCivilization(Tressis _tressis, Theresa _theresa)
    {
        tressis = _tressis;
        theresa = _theresa;
        // Subscribes to the death events; the callbacks below are what null out these references.
        tressis.onTressisDead += OnTressisDead;
        theresa.onTheresaDead += OnTheresaDead;

        // The cooldown drain rate is copied from Theresa once, at setup. Only her death callback
        // changes it afterwards.
        skillCooldownSpeed = theresa.currentSkillTwoCooldownSpeed;

        // 伤害
        civilizationDamage = tressis.enemyStats.damage;
        civilizationDamage.AddMultiplier(civilizationDamageMultiplier);
    }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        // The first cast comes one full cooldown, scaled by skillCooldownSpeed, after Start.
        skillTimer = skillCooldown;
        colorAlpha = spriteRenderer.color.a;
        currentAlphaFadeIn = 0;
        currentAlphaFadeOut = colorAlpha;

        StartCoroutine(FadeIn());

        // 记下音效的最初音调
        useSkillSoundPitch = useSkillSound.pitch;
    }

    private void Update()
    {
        CivilizationController();
        SkillController();
    }

    private void CivilizationController()
    {
        if (isFadingOut)
            return;

        // 如果都死亡了 则fade out
        if(tressis == null && theresa == null)
        {
            // isFadingOut is set before the coroutine starts so this branch fires only once.
            // FadeOut sets it again after waiting on any running fade-in.
            isFadingOut = true;
            StartCoroutine(FadeOut());
        }
    }

    private void SkillController()
    {
        // Once fading out, no further casts happen and the timer stops.
        if (isFadingOut)
            return;

        if(skillReady)
        {
            // The offset is applied to the stored base pitch, not to the current pitch, so
            // repeated casts stay within 0.1 of it.
            useSkillSound.pitch = useSkillSoundPitch + UnityEngine.Random.Range(-0.1f, 0.1f);     // 必须确保范围
            useSkillSound.Play();

            skillReady = false;
            // 更改颜色
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, colorAlpha);
            // Snapping both the sprite and currentAlphaFadeIn to the target alpha means a cast
            // during fade-in cuts it short: FadeIn's loop condition fails on its next check and it
            // ends.
            currentAlphaFadeIn = colorAlpha;
            isFadingIn = false;

            GameObject magic = Instantiate(civilizationMagicPrefab, transform.position, Quaternion.identity);
            // The ball's max size is the current improvement count, which is then raised up to
            // maxImprovedTimes. Starting at 0 with a maximum of 3, successive casts get sizes 0,
            // 1, 2, 3, 3.
            magic.GetComponent<CivilizationMagic_Controller>().SetupCivilizationMagic(this, currentImprovedTimes);
            currentImprovedTimes = Mathf.Min(currentImprovedTimes + 1, maxImprovedTimes);
            return;
        }

        if(skillTimer > 0)
        {
            // Example: skillCooldown 5 and speed 1.25 empty the timer in 4 seconds. The next frame
            // sets skillReady, and the frame after that casts.
            skillTimer -= Time.deltaTime * skillCooldownSpeed;
        }
        else
        {
            skillReady = true;
            skillTimer = skillCooldown;
        }
    }

    #region FadeIn/Out region
    // 从完全透明 -> 不透明
    public virtual IEnumerator FadeIn()
    {
        // The generate sound plays at the start of every fade-in.
        generateSound.Play();

        isFadingIn = true;
        // The loop stops within one step of the target and does not snap, so the final alpha is
        // wherever the last step left it.
        while (currentAlphaFadeIn < colorAlpha - 0.05f)
        {
            currentAlphaFadeIn += Time.deltaTime * colorGettingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeIn);
            yield return null;
        }

        isFadingIn = false;
    }

    // 使其 fade out 的协程
    public virtual IEnumerator FadeOut()
    {
        // 等待淡入结束 再让文明消失
        while (isFadingIn)
            yield return null;

        isFadingOut = true;

        // 等待结束的时间段
        yield return new WaitForSeconds(2.0f);

        // 播放光隐匿的动画
        animator.SetTrigger("LightFadeOut");

        // The fade starts from the alpha recorded in Start, not from the sprite's current alpha.
        while (currentAlphaFadeOut > 0.05f)
        {
            currentAlphaFadeOut -= Time.deltaTime * colorLosingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeOut);
            yield return null;
        }

        // 粒子播放结束 则直接设置为完全透明
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
        currentAlphaFadeOut = 0f;

        // After the sprite is fully transparent, the talk UI is told the lord was defeated, if
        // that UI exists.
        if (Talk_UI.instance != null)
        {
            Talk_UI.instance.DefeatedLord();
        }

        // 物体销毁
        Destroy(gameObject, 0.25f);
    }

    // 设定 回调
    private void OnTressisDead()
    {
        // Undoes the AddMultiplier from SetupCivilization. Nulling the reference lets
        // CivilizationController see this boss as dead.
        civilizationDamage.RemoveMultiplier(civilizationDamageMultiplier);
        tressis = null;
    }

    private void OnTheresaDead()
    {
        // After Theresa dies, the cooldown drains at a fixed 0.75 per second instead of at her
        // rate.
        skillCooldownSpeed = 0.75f;
        theresa = null;
    }
    #endregion
}
