/*
 * A candle lights once when the player enters its trigger: it plays its animation, disables its
 * collider and plays sound effect 28. CandleActivate is public, so the lit state can also be
 * applied without contact.
 */
using UnityEngine;

public class Candle : MonoBehaviour
{
    public string candleId;
    public bool isSparked;

    [SerializeField] private BoxCollider2D boxCollider2D;

    // 配置信息组件
    public Animator anim { get; private set; }
    private void Awake()
    {
        anim = GetComponentInChildren<Animator>();
    }

    [ContextMenu("Generate Candle Id")]
    private void GenerateCandleId()
    {
        // Run from the editor context menu. It gives this candle a fresh random GUID as its id.
        candleId = System.Guid.NewGuid().ToString();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A lit candle ignores every later entry into its trigger.
        if (isSparked)
            return;

        if (collision.GetComponent<Player>() != null)
        {
            CandleActivate();

            AudioManager.instance?.PlaySFX(28, null);
        }
    }

    public void CandleActivate()
    {
        isSparked = true;
        anim.SetTrigger("Trigger");
        // Disabling the collider stops further trigger events from this candle.
        boxCollider2D.enabled = false;
    }
}
