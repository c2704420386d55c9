/*
 * A chest shows an open prompt while the player stands in its trigger, and opens when the UI
 * reports an interact press during that time. Opening consumes the input flag, hides the prompt,
 * sets isOpened, plays the "Opening" animation and disables the collider. ChestOpened sets the
 * same open state with the "Opened" trigger and skips the prompt and input steps.
 */
using UnityEngine;

/// <summary>
/// 宝箱 类
/// 集成能提高玩家可以选择物品的部分
/// </summary>
public class Chest : MonoBehaviour
{
    [SerializeField] private GameObject openButton; // 对应的open按钮
    [SerializeField] private bool isOpenButtonOn;   // 按钮是否打开

    [Header("Chest info")]
    public string chestId;
    public bool isOpened;

    [Header("Items info")]
    public ItemDrop itemDropSystem;

    // 配置信息组件
    public Animator anim { get; private set; }
    public BoxCollider2D boxCollider2D { get; private set; }

    [ContextMenu("Generate Chest ID")]
    private void GenerateChestID() => chestId = System.Guid.NewGuid().ToString();

    private void Awake()
    {
        anim = GetComponentInChildren<Animator>();
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
        isOpenButtonOn = false;
        openButton.SetActive(false);
    }

    private void Update()
    {
        // An opened chest does nothing further in Update.
        if (isOpened)
            return;

        // All three must hold: the player is in range, the prompt object is active, and the UI has
        // a pending interact input.
        if (isOpenButtonOn && openButton.activeSelf && UI.instance.interactInput)
        {
            UI.instance.interactInput = false;  // 确保没有错误的键盘输入
            openButton.SetActive(false);
            isOpened = true;
            anim.SetTrigger("Opening");
            boxCollider2D.enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Once the prompt is showing, further entries are ignored until the player leaves.
        if (isOpenButtonOn)
            return;

        if (collision.GetComponent<Player>() != null)
        {
            isOpenButtonOn = true;
            openButton.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Exit only matters while the prompt is showing. The player leaving hides it again.
        if (!isOpenButtonOn)
            return;

        if (collision.GetComponent<Player>() != null)
        {
            isOpenButtonOn = false;
            openButton.SetActive(false);
        }
    }

    public void ChestOpened()
    {
        isOpened = true;
        // This uses a different animation trigger from the interactive path and does not touch the
        // prompt or the UI input flag.
        anim.SetTrigger("Opened");
        boxCollider2D.enabled = false;
    }
}
