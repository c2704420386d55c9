/*
 * A recipe slot that shows an equipment item's icon and name and, when pressed, opens the craft
 * window for it in place of the base slot's equip or drop handling.
 */
using UnityEngine.EventSystems;

public class CraftSlot_UI : ItemSlot_UI
{
  public void SetupCraftSlot(ItemDataEquipment _data)
  {
    if (_data == null)
    {
      return;
    }

    item.data = _data;
    itemImage.sprite = _data.icon;
    itemText.text = _data.itemName;
  }

  private void OnEnable()
  {
    UpdateSlot(item);
  }

  public override void OnPointerDown(PointerEventData eventData)
  {
    UI.instance.craftWindow_UI.SetupCraftWindow(item.data as ItemDataEquipment);
  }
}
