/*
 * The necromancer's mirror. It fades in after spawning and registers each enemy entering its
 * trigger, both in its own list and in that enemy's mirrors list, and absorbs a share of damage
 * through ShareDamage. When its health runs out it stuns a living necromancer, locks the mirror
 * skill and disappears. MirrorDisappear unregisters it from the necromancer and from every tracked
 * enemy before fading out and destroying itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicMirror_Controller : MonoBehaviour
{
    public Necromancer necromancer;
    public int currentHealth;
    public float sharedRate;
    /// <summary>
    /// Only the sign is used: a positive value turns the mirror 180° about Y.
    /// </summary>
    public float facingRight;

    [Header("Fade info")]
    [SerializeField] private float colorAlpha;
    [SerializeField] private float colorLosingSpeed;
    [SerializeField] private float currentAlphaFadeOut;
    [Space]
    [SerializeField] private float colorGettingSpeed;
    [SerializeField] private float currentAlphaFadeIn;

    [Header("Bind Enemies")]
    [SerializeField] private List<Enemy> enemies;   // 有魔镜效果的敌人
    [SerializeField] private float bindRadius;

    // 分担伤害 的回调
    public System.Action<float> onMirrorShareDamage;

    public SpriteRenderer spriteRenderer { get; private set; }

    private void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }
    private void Start()
    {
        colorAlpha = spriteRenderer.color.a;
        currentAlphaFadeOut = colorAlpha;
        currentAlphaFadeIn = 0f;

        StartCoroutine(FadeIn());
    }

    public void SetupMagicMirror(Necromancer _necromancer, int _currentHealth, float _sharedRate, float _facingRight)
    {
        necromancer = _necromancer;
        currentHealth = _currentHealth;
        sharedRate = _sharedRate;
        facingRight = _facingRight;

        if (facingRight > 0)    // 必须要这样才能让镜子面向玩家 这样才能正确反射
            transform.Rotate(0, 180, 0);
    }

    public void ShareDamage(int _totalDamage)
    {
        // 减少血量
        int totalDamage2Minus = (int)Mathf.Ceil(_totalDamage * sharedRate);
        currentHealth -= totalDamage2Minus;
        // 判断死亡

        if(currentHealth <= 0)
        {
            // 敌人活着时才进入眩晕状态
            if (!necromancer.enemyStats.isDead)
                necromancer.stateMachine.ChangeState(necromancer.stunState);

            // Locking the skill and disappearing happen whether or not the necromancer is dead.
            necromancer.LockMirrorSkill();
            MirrorDisappear();
        }
    }

    // 在导入区域，从完全透明 -> 不透明
    public virtual IEnumerator FadeIn()
    {
        while (currentAlphaFadeIn < colorAlpha - 0.05f)
        {
            currentAlphaFadeIn += Time.deltaTime * colorGettingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeIn);
            yield return null;
        }

        // Unlike the fade-outs, the fade-in snaps to the exact target alpha when it ends.
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, colorAlpha);
        currentAlphaFadeIn = colorAlpha;
    }

    public virtual IEnumerator FadeOut()
    {
        while (currentAlphaFadeOut > 0.05f)
        {
            currentAlphaFadeOut -= Time.deltaTime * colorLosingSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, currentAlphaFadeOut);
            yield return null;
        }

        // 当进入这一行，说明粒子真正的消失了
        {
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
            currentAlphaFadeOut = 0f;

            // The Destroy happens only after the fade finishes, so the 0.25 s delay counts from
            // full transparency.
            Destroy(gameObject, 0.25f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        Enemy enemy = collision.GetComponent<Enemy>();

        // 如果碰到敌人，则两个加上魔镜list的对象，增加被 分担伤害 的效果器对象 (无论是谁都是如此
        if (enemy != null && necromancer.magicMirrorController == this)
        {
            enemy.enemyStats.mirrors.Add(this);
            enemies.Add(enemy);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        Enemy enemy = collision.GetComponent<Enemy>();

        // 如果敌人离开，则从两个list中移除
        if (enemy != null)
        {
            // Removal is unconditional. List.Remove leaves the list unchanged when the item is not
            // there.
            enemy.enemyStats.mirrors.Remove(this);
            enemies.Remove(enemy);
        }
    }

    // 魔镜 消失
    public void MirrorDisappear()
    {
        // Clearing this reference first stops OnTriggerEnter2D from registering enemies during the
        // fade-out.
        necromancer.magicMirrorController = null;
        // Only the enemies' mirrors lists are cleaned; this mirror's own enemies list is left as
        // it was.
        foreach (var enemy in enemies)
        {
            enemy.enemyStats.mirrors.Remove(this);
        }

        StartCoroutine(FadeOut());
    }

    private void InitinalBindEnemy()
    {
        // Adds every enemy whose collider lies within bindRadius to this mirror's list only, not
        // to the enemies' mirrors lists. An enemy with several colliders in range is added once
        // per collider.
        var colliders = Physics2D.OverlapCircleAll(transform.position, bindRadius);

        foreach(var collider in colliders)
        {
            var enemy = collider.GetComponent<Enemy>();

            if(enemy != null)
            {
                enemies.Add(enemy);
            }
        }
    }
    private void OnDrawGizmos()
    {
        // Draws bindRadius in the scene view.
        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere(transform.position, bindRadius);
    }
}
