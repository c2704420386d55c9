using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public ItemData data;
    public int stackSize; // item stacks bennath the right-bottom corner of item

    public InventoryItem(ItemData _newItemData)  // do not have to drag data(item) into inventory inspector
    {
        data = _newItemData;
        AddStack();
    }

    public void AddStack() => stackSize++;

    public void RemoveStack() => stackSize--;

}
