/*
 * Controls an afterimage left beside an enemy: while it lasts it bobs up and down around its
 * starting height, then fades out with a sound. The fade starts when its lifetime timer runs out,
 * when the enemy's enemyDead event fires, or when PastDisappear is called on a hit, which also
 * reapplies a fragility buff if the skill was boosted. SetupPastState supplies the enemy that
 * Start subscribes to, and a flag lets the fade coroutine start only once however many of these
 * paths fire.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordTime_Skill_Controller : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private Animator anim;
    /// <summary>
    /// A negative value mirrors the animator's transform.
    /// </summary>
    public float facingRight; // 设置真实世界的玩家朝向
    public Enemy enemy;
    /// <summary>
    /// Chooses the broken sound and Disappear animation over the dissipate ones.
    /// </summary>
    [SerializeField] private bool wasHit;

    [Header("Sound Effects")]
    public AudioSource brokenSound;
    public AudioSource dissipateSound;

    [Header("Move info")]
    /// <summary>
    /// 本来的Y坐标位置
    /// </summary>
    [SerializeField] private float yPosition;
    /// <summary>
    /// 坐标上下移动的速度
    /// </summary>
    [SerializeField] private float moveSpeed;

    [Header("Sword Time info")]
    /// <summary>
    /// 是否增强过（参考技能本身）
    /// </summary>
    [SerializeField] private bool swordTimeBoosted;

    [Header("Existance info")]
    /// <summary>
    /// 时停残影是否要消失
    /// </summary>
    public bool isDisappear;
    /// <summary>
    /// 颜色渐变消失计时器
    /// </summary>
    [SerializeField] private float colorLosingTimer;
    /// <summary>
    /// 当前颜色的Alpha值
    /// </summary>
    [SerializeField] private float currentColorAlpha;
    /// <summary>
    /// 颜色消失速度
    /// </summary>
    [SerializeField] private float colorLosingSpeed;

    //重叠位置时，会导致大量协程队列，所以加了判断
    [Header("Coroutine info")]
    [SerializeField] private bool isThereACoroutineExist;


    /// <summary>
    /// Signed offset from yPosition; its sign flips at each end, so with 1 the object bobs between
    /// yPosition + 1 and yPosition - 1.
    /// </summary>
    [SerializeField] private float length = 1;

    private void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        anim = GetComponentInChildren<Animator>();
    }
    private void Start()
    {
        isDisappear = false;
        // The afterimage fades when its enemy dies.
        enemy.enemyStats.enemyDead += StartPastStateDisappear;
        yPosition = transform.position.y;
    }

    private void Update()
    {
        // Once the timer passes zero this runs every frame, but the coroutine flag makes the later
        // calls do nothing.
        if (colorLosingTimer < 0f)
        {
            StartPastStateDisappear();
            isDisappear = true;
        }
        else
        {
            colorLosingTimer -= Time.deltaTime;
        }

        if (!isDisappear)
        {
            // Only the y coordinate changes, at moveSpeed units per second, and the sign of length
            // flips within 0.05 of the end point.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(transform.position.x, yPosition + length), Time.deltaTime * moveSpeed);
            if (Vector2.Distance(transform.position, new Vector2(transform.position.x, yPosition + length)) < 0.05f)
            {
                length *= -1;
            }
        }
    }

    /// <summary>
    /// 使用技能时，传入各个需要的信息和变量
    /// </summary>
    public void SetupPastState(Transform _currentTransform, bool _swordTimeBoosted, float _facingRight, Enemy _enemy, float _pastStateDuration)
    {
        transform.position = _currentTransform.position;
        swordTimeBoosted = _swordTimeBoosted;

        facingRight = _facingRight;
        if (facingRight < 0)
        {
            // A 180 degree turn about Y mirrors the sprite to face left.
            anim.transform.Rotate(0, 180, 0);
        }

        enemy = _enemy;
        // Lifetime in seconds before the afterimage fades on its own.
        colorLosingTimer = _pastStateDuration;
    }

    /// <summary>
    /// 被玩家攻击后消散。
    /// 
    /// 如果技能在此之前被强化，那么再次应用强化效果。
    /// </summary>
    public void PastDisappear(Transform _playerTransform, Transform _pastTransform)
    {
        // Ignored once fading, so a second hit applies no further buff.
        if (!isDisappear)
        {
            wasHit = true;
            StartPastStateDisappear();
            if (swordTimeBoosted)
            {
                //如果有buff效果，那就消除buff
                if (enemy.swordBuffCoroutine != null)
                    enemy.enemyStats.StopModifyBuffCoroutine(enemy.swordBuffCoroutine, (int)StatsModifierType.SwordFlyBuff, enemy.enemyStats.fragility);
                enemy.swordBuffCoroutine = enemy.enemyStats.IncreaseStatByModifier((int)StatsModifierType.SwordFlyBuff, 5f, enemy.enemyStats.fragility);
            }
        }
    }

    public void StartPastStateDisappear()
    {
        if (!isThereACoroutineExist)
        {
            if (wasHit)
            {
                // Each play shifts the pitch randomly by up to 0.1 either way.
                brokenSound.pitch += Random.Range(-0.1f, 0.1f);
                brokenSound.Play();
                anim.transform.Rotate(0, 0, 90);
                anim.SetTrigger("Disappear");
            }
            else
            {
                dissipateSound.pitch += Random.Range(-0.1f, 0.1f);
                dissipateSound.Play();
                anim.SetTrigger("Dissipate");
            }
            isThereACoroutineExist = true;
            StartCoroutine(PastStateDisappear());
        }
    }

    /// <summary>
    /// 颜色渐变消失协程
    /// </summary>
    private IEnumerator PastStateDisappear()
    {
        // Setting this stops the bobbing in Update.
        isDisappear = true;

        currentColorAlpha = spriteRenderer.color.a;
        while (currentColorAlpha > 0.05f)
        {
            currentColorAlpha -= colorLosingSpeed * Time.deltaTime;
            spriteRenderer.color = new Color(1, 1, 1, currentColorAlpha);
            yield return null;
        }
        //一定要确保真的落实到0透明度
        spriteRenderer.color = new Color(1, 1, 1, 0);
    }
}
