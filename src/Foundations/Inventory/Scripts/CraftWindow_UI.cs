using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CraftWindow_UI : MonoBehaviour
{
    [SerializeField] private Image itemImage;
    [SerializeField] private TextMeshProUGUI itemNameText;
    [SerializeField] private TextMeshProUGUI itemEffectText;

    [Header("Material info")]
    [SerializeField] private Image[] materialImages;
    [SerializeField] private TextMeshProUGUI[] materialAmountTexts;

    private ItemDataEquipment item2Craft;

    public void SetupCraftWindow(ItemDataEquipment _data)
    {
        item2Craft = _data;

        itemImage.sprite = _data.icon;
        itemNameText.text = _data.itemName;
        itemEffectText.text = _data.GetEffectDescription();

        // Slots beyond the material count are blanked so the previous item's materials do not
        // show. materialAmountTexts must be at least as long as materialImages.
        for (int i = 0; i < materialImages.Length; i++)
        {
            bool hasMaterial = i < _data.craftingMaterials.Count;
            materialImages[i].sprite = hasMaterial ? _data.craftingMaterials[i].data.icon : null;
            materialImages[i].color = hasMaterial ? Color.white : Color.clear;
            materialAmountTexts[i].text = hasMaterial ? _data.craftingMaterials[i].stackSize.ToString() : "";
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Crafts the item from the last SetupCraftWindow call. Before any setup, item2Craft is null.
    /// </summary>
    public void CraftItem() => Inventory.instance.TryCraft(item2Craft, item2Craft.craftingMaterials);
}
