/*
 * Shows a tooltip with only an item's name and descriptive text, for any ItemData; hiding
 * deactivates the GameObject.
 */
using TMPro;
using UnityEngine;

public class MaterialToolTip_UI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI itemNameText;
    [SerializeField] private TextMeshProUGUI itemDescriptionText;

    public void ShowToolTip(ItemData _item)
    {
        itemNameText.text = _item.itemName;
        itemDescriptionText.text = _item.GetLiteraryDescription();
        gameObject.SetActive(true);
    }

    public void HideToolTip() => gameObject.SetActive(false);
}
