/*
 * Moves a lightning strike toward a target Entity and plays its hit animation on arrival, after
 * which trigger stays true and Update does nothing more. SetupThunder supplies origin and target;
 * when the target is null or destroyed, the strike looks nearby for another Entity whose type
 * differs from origin's and destroys itself if none is found.
 */
using UnityEngine;

public class Thunder_Skill_Controller : MonoBehaviour
{
    public Entity origin;
    public Entity target;
    public GameObject thunderPrefab;
    [SerializeField] private float strikeSpeed;
    [SerializeField] private bool trigger;
    /// <summary>
    /// 寻找下一个目标的范围
    /// </summary>
    [SerializeField] private float thunderCheckRadius;
    public Animator anim;

    private void Awake()
    {
        anim = GetComponentInChildren<Animator>();
    }
    void Start()
    {
        trigger = false;
    }
    void Update()
    {
        if (trigger)
            return;

        if (target == null)
        {
            target = ThunderFindNextTarget();
            if (target == null)
            {
                Destroy(gameObject);
                return;
            }
        }
        transform.position = Vector2.MoveTowards(transform.position, target.transform.position, strikeSpeed * Time.deltaTime);
        // Points the strike's right axis from the target toward the strike.
        transform.right = transform.position - target.transform.position;
        // On arrival rotation is reset, the object scaled to 3 and the Hit animation played.
        if (Vector2.Distance(transform.position, target.transform.position) < 0.1f)
        {
            trigger = true;
            anim.transform.localPosition = new Vector3(0, 0.5f);
            anim.transform.localRotation = Quaternion.identity;
            transform.localRotation = Quaternion.identity;
            transform.localScale = new Vector3(3, 3);
            anim.SetTrigger("Hit");
        }
    }

    public void SetupThunder(Entity _origin, Entity _target)
    {
        origin = _origin;
        target = _target;
    }

    /// <summary>
    /// 在角色周围大范围检测，并找出下一个目标
    /// </summary>
    public Entity ThunderFindNextTarget()
    {
        // No layer mask is given, so every collider in range is checked and the first match in the
        // returned order wins.
        Collider2D[] nearEnemies = Physics2D.OverlapCircleAll(transform.position, thunderCheckRadius);
        foreach (Collider2D collider in nearEnemies)
        {
            Entity _newEnemy = collider.GetComponent<Entity>();
            if (_newEnemy != null)
            {
                // Skips the current target, anything of origin's type, and fully transparent
                // sprites.
                if (_newEnemy != target && _newEnemy.GetType() != origin.GetType() && _newEnemy.spriteRenderer.color.a != 0) // 比如在敌人死亡后闪电位置大于零，访问_newEnemy.isDead就会报错
                    return _newEnemy;
            }
        }
        return null;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, thunderCheckRadius);
    }
}
