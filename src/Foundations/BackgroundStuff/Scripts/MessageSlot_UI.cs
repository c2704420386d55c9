/*
 * Shows the linked tooltip while the pointer is over this slot and hides it on exit;
 * TurnOffMessageToolTip lets other code hide it directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MessageSlot_UI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private MessageToolTip_UI messageToolTip;

    public void OnPointerEnter(PointerEventData eventData)
    {
        messageToolTip.ShowToolTip();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        messageToolTip.HideToolTip();
    }

    public void TurnOffMessageToolTip()
    {
        messageToolTip.HideToolTip();
    }
}
