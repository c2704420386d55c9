/*
 * Base inventory slot that shows an item's icon and count and sends hover to the equipment or
 * material tooltip. With throw input active, pressing any item outside the equipment panel drops
 * it in front of the player and removes it from the inventory. Otherwise a press toggles equipment
 * between equipped and unequipped. Whether an item counts as equipped depends on whether the slot
 * sits under a parent named CurrentEquipment.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemSlot_UI : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] protected Image itemImage;
	[SerializeField] protected TMPro.TMP_Text itemText;
	public InventoryItem item;

	public virtual void UpdateSlot(InventoryItem _item)
	{
		item = _item;

		itemImage.color = Color.white;

		if (item != null)
		{
			itemImage.sprite = item.data.icon;

			// Any stack of one or more shows its count; a size of 0 or less shows the item name
			// instead.
			if (item.stackSize >= 1)
			{
				itemText.text = item.stackSize.ToString();
			}
			else
			{
				itemText.text = item.data.itemName;
			}
		}
	}

	public void CleanUpSlot()
	{
		item = null;

		itemImage.sprite = null;
		// A clear color hides the empty image; UpdateSlot sets it back to white.
		itemImage.color = Color.clear;

		itemText.text = "";
	}

	#region pointer interferce
	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (item == null) return;
		if (item.data == null) return;

		if (UI.instance.throwModuleInput && !CheckIsEquipped(item.data as ItemDataEquipment))
		{
			PlayerManager.instance.player.playerStats.playerDropSystem.DropItemInfrontOfPlayer(item.data);
			Inventory.instance.RemoveItem(item.data);
			PlayerManager.instance.player.StartCoroutine(PlayerManager.instance.player.Wait2PlayThrowSound());

			// item is read again after the removal: if it is non-null its tooltip is shown again,
			// and if it is null both tooltips are hidden.
			if (item != null)
			{
				if (item.data.itemType == ItemType.Equipment)
				{
					UI.instance.itemToolTip_UI.ShowToolTip(item.data as ItemDataEquipment);
				}

				if (item.data.itemType == ItemType.Material)
				{
					UI.instance.materialToolTip.ShowToolTip(item.data);
				}
			}
			else
			{
				UI.instance.itemToolTip_UI.HideToolTip();
				UI.instance.materialToolTip.HideToolTip();
			}
		}
		else
		{
			if (item.data.itemType == ItemType.Equipment)
			{
				ItemDataEquipment equipment = item.data as ItemDataEquipment;

				if (CheckIsEquipped(equipment))
				{
					Inventory.instance.UnequipItem(equipment);
				}
				else
				{
					Inventory.instance.EquipItem(equipment);
				}

				// Rechecked after equipping or unequipping so the tooltip shows for a non-null
				// item and hides otherwise.
				if (item != null)
				{
					UI.instance.itemToolTip_UI.ShowToolTip(item.data as ItemDataEquipment);
				}
				else
				{
					UI.instance.itemToolTip_UI.HideToolTip();
				}
			}
		}
	}

	public bool CheckIsEquipped(ItemDataEquipment _equipment)
	{
		// Equipped status is decided by the parent GameObject's name alone.
		if (transform.parent.name == "CurrentEquipment")
		{
			return true;
		}

		return false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (item == null) return;
		if (item.data == null) return;

		if (item.data.itemType == ItemType.Equipment)
		{
			UI.instance.itemToolTip_UI.ShowToolTip(item.data as ItemDataEquipment);
		}

		if (item.data.itemType == ItemType.Material)
		{
			UI.instance.materialToolTip.ShowToolTip(item.data);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (item == null) return;
		if (item.data == null) return;

		if (item.data.itemType == ItemType.Equipment)
		{
			UI.instance.itemToolTip_UI.HideToolTip();
		}

		if (item.data.itemType == ItemType.Material)
		{
			UI.instance.materialToolTip.HideToolTip();
		}
	}
	#endregion
}
