/*
 * On GenerateDrop, rolls separately for every worn item, every equipment item in the inventory and
 * every material. It then spawns a pickup for each lost item and takes that item out of the
 * inventory, also unequipping lost worn gear. All rolls are gathered into separate lists before
 * any item is removed, so the inventory lists are not changed while they are being walked.
 * DropItemInfrontOfPlayer throws one item out ahead of the player with its pickup trigger briefly
 * disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerItemDrop : ItemDrop
{
    [Header("Player drop")]
    [SerializeField]
    private float
        chance2LooseCurrentEquipment; // 当前正在使用的装备掉落概率

    [SerializeField]
    private float chance2LooseEquipment; // 其他装备掉落概率

    [SerializeField]
    private float chance2LooseMaterial; // 材料掉落概率

    public override void GenerateDrop()
    {
        Inventory inventory = Inventory.instance;
        // *当前装备丢失
        List<InventoryItem> currentEquipment =
            inventory.GetCurrentEquipmentList();
        List<InventoryItem> currentEquipmentToUnequip =
            new List<InventoryItem>();
        // *装备丢失
        List<InventoryItem> equipment = inventory.GetEquipemntList();
        List<InventoryItem> equipmentToLose = new List<InventoryItem>();
        // *材料丢失
        List<InventoryItem> material = inventory.GetMaterialList();
        List<InventoryItem> materialToLose = new List<InventoryItem>();

        for (int i = 0; i < currentEquipment.Count; i++)
        {
            // Random.Range(0, 100) gives an integer from 0 to 99, so a chance of 25 loses about
            // one item in four; 0 never loses an item and 100 or more always does.
            if (Random.Range(0, 100) < chance2LooseCurrentEquipment)
            {
                currentEquipmentToUnequip.Add(currentEquipment[i]);
            }
        }

        for (int i = 0; i < equipment.Count; i++)
        {
            if (Random.Range(0, 100) < chance2LooseEquipment)
            {
                equipmentToLose.Add(equipment[i]);
            }
        }

        for (int i = 0; i < material.Count; i++)
        {
            if (Random.Range(0, 100) < chance2LooseMaterial)
            {
                materialToLose.Add(material[i]);
            }
        }

        // *生成对应的物体
        foreach (InventoryItem currentEquipmentItem in
            currentEquipmentToUnequip)
        {
            DropItem(currentEquipmentItem.data);
            inventory.UnequipItem(currentEquipmentItem.data as ItemDataEquipment);
            inventory.RemoveItem(currentEquipmentItem.data);
        }

        foreach (InventoryItem equipmentItem in equipmentToLose)
        {
            DropItem(equipmentItem.data);
            inventory.RemoveItem(equipmentItem.data);
        }

        foreach (InventoryItem materialItem in materialToLose)
        {
            DropItem(materialItem.data);
            inventory.RemoveItem(materialItem.data);
        }
    }

    // *在人物身前生成物体
    public void DropItemInfrontOfPlayer(ItemData _itemData)
    {
        // Integer ranges exclude the upper bound, so horizontal speed is 5 to 7 times facingRight,
        // whose sign sets the throw direction, and vertical speed is 7 to 11.
        Vector2 randomVelocity = new Vector2(Random.Range(5, 8) *
                PlayerManager.instance.player.facingRight,
            Random.Range(7, 12));

        ItemObject newItem = Instantiate(dropPrefab,
                PlayerManager.instance.player.attackCheck.position,
                Quaternion.identity)
            .GetComponent<ItemObject>();
        newItem.SetupItem(_itemData, randomVelocity);
        // Turning the new pickup's trigger off for a while keeps the player, who stands at the
        // spawn point, from collecting the item again instantly.
        newItem.trigger.StartTurnOffCollisionCoroutine();
    }
}
