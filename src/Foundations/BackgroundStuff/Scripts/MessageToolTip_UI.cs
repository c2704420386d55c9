/*
 * Shows or hides a fixed message tooltip by toggling its GameObject.
 */
using UnityEngine;

public class MessageToolTip_UI : MonoBehaviour
{
    public void ShowToolTip() => gameObject.SetActive(true);

    public void HideToolTip() => gameObject.SetActive(false);
}
