/*
 * Fills the equipment tooltip with an item's name, equipment type, effect text and descriptive
 * text, then shows it; hiding only deactivates the GameObject.
 */
using TMPro;
using UnityEngine;

public class ItemToolTip_UI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI itemNameText;
    [SerializeField] private TextMeshProUGUI itemTypeText;
    [SerializeField] private TextMeshProUGUI itemEffectText;
    [SerializeField] private TextMeshProUGUI itemDescriptionText;

    public void ShowToolTip(ItemDataEquipment _item)
    {
        itemNameText.text = _item.itemName;
        // The type appears as the enum member's name, not as localized text.
        itemTypeText.text = _item.equipmentType.ToString();
        itemEffectText.text = _item.GetEffectDescription();
        itemDescriptionText.text = _item.GetLiteraryDescription();
        gameObject.SetActive(true);
    }

    public void HideToolTip() => gameObject.SetActive(false);
}
