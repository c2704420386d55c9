/*
 * Tints the entity's sprite. The element colours are set directly and tested by exact Color
 * equality. The blink methods swap between white and another colour on each call, so
 * InvokeRepeating drives them, and the cancel methods stop them and restore white.
 * CancelColorChange cancels every pending invoke on this component, not only the blinks.
 */
using UnityEngine;

/// <summary>
/// 角色身上的颜色效果：元素着色与闪烁
/// </summary>
public class EntityFX : MonoBehaviour
{
    [Header("Elements color")]
    [SerializeField] private Color blueColor = new Color(0.55f, 0.8f, 1f);
    [SerializeField] private Color yellowColor = new Color(1f, 0.92f, 0.45f);
    [SerializeField] private Color redColor = new Color(1f, 0.5f, 0.45f);

    /// <summary>
    /// Looked up through Entity on every access, so an Entity whose Awake has already run must sit
    /// on the same GameObject.
    /// </summary>
    private SpriteRenderer sr => GetComponent<Entity>().spriteRenderer;

    #region 元素着色
    public void BlueColorFX() => sr.color = blueColor;
    public void YellowColorFX() => sr.color = yellowColor;
    public void RedColorFX() => sr.color = redColor;

    public bool IsBlueColrFX() => sr.color == blueColor;
    public bool IsYellowColorFX() => sr.color == yellowColor;
    public bool IsRedColorFX() => sr.color == redColor;

    public void CancelColorChange()
    {
        CancelInvoke();
        sr.color = Color.white;
    }
    #endregion

    #region 闪烁（由 InvokeRepeating 反复调用）
    public void ClearColorBlinkFX() => sr.color = sr.color != Color.white ? Color.white : Color.clear;
    public void RedColorBlinkFX() => sr.color = sr.color != Color.white ? Color.white : Color.red;

    public void CancelClearColorBlinkFX()
    {
        CancelInvoke(nameof(ClearColorBlinkFX));
        sr.color = Color.white;
    }

    public void CancelRedColorBlinkFX()
    {
        CancelInvoke(nameof(RedColorBlinkFX));
        sr.color = Color.white;
    }
    #endregion
}
