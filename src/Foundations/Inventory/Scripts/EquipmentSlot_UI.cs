/*
 * An item slot bound to one equipment type, and renamed after that type in the editor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EquipmentSlot_UI : ItemSlot_UI
{
  public EquipmentType slotType;

  /// <summary>
  /// Unlike the base slot, a single item shows no count and only stacks above 1 show a number. A
  /// size of 0 or less shows the item name.
  /// </summary>
  public override void UpdateSlot(InventoryItem _item)
  {
    item = _item;

    itemImage.color = Color.white;

    if (item != null)
    {
      itemImage.sprite = item.data.icon;

      if (item.stackSize > 1)
      {
        itemText.text = item.stackSize.ToString();
      }
      else if (item.stackSize == 1)
      {
        itemText.text = "";
      }
      else
      {
        itemText.text = item.data.itemName;
      }
    }
  }

  private void OnValidate()
  {
    gameObject.name = "Equipment slot - " + slotType.ToString();
  }
}
