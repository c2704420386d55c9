/*
 * Keeps the player's items in three groups: equipped gear, an equipment stash and a material
 * stash. Each group is held twice, as a list that fixes slot order and as a dictionary keyed by
 * item data that finds an entry to stack onto, so the list and dictionary must always change
 * together. Awake collects the UI slot components and claims the static instance, and Start builds
 * empty collections and fills them from staged save data or from the starting items. Every stash
 * change redraws all slots from the lists. LoadData only stages items, so saved state takes effect
 * only if it runs before Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour,ISaveManager
{
    /// <summary>
    /// Set by the first Inventory to run Awake; any later one destroys its own game object.
    /// </summary>
    public static Inventory instance;

    /// <summary>
    /// Used only when no saved items were loaded; each entry adds a single copy, since only its
    /// data is read and its stackSize is ignored.
    /// </summary>
    public List<InventoryItem> startThingsInPlayer;
    public List<InventoryItem> currentEquipment;
    /// <summary>
    /// Mirrors currentEquipment with the equipped item data as key, so finding what is worn in a
    /// slot type takes a scan of the entries.
    /// </summary>
    public Dictionary<ItemDataEquipment, InventoryItem> currentEquipmentDictionary;
    public List<InventoryItem> equipmentStash; // stash : 库存
    /// <summary>
    /// Maps item data to its entry in equipmentStash, so a second copy raises the stack instead of
    /// taking a new slot.
    /// </summary>
    public Dictionary<ItemData, InventoryItem> equipmentStashDictionary;
    public List<InventoryItem> materialStash;
    public Dictionary<ItemData, InventoryItem> materialStashDictionary;  // 不重复显示 材料item

    [Header("Inventory UI")]
    [SerializeField] Transform currentEquipmentSlotParent;   // 当前物品栏
    [SerializeField] Transform equipmentStashSlotParent;
    [SerializeField] Transform materialStashSlotParent;
    [SerializeField] Transform statSlotParent;

    EquipmentSlot_UI[] currentEquipmentSlot;
    public ItemSlot_UI[] equipmentStashSlot;
    ItemSlot_UI[] materialStashSlot;
    StatSlot_UI[] statSlot;

    [Header("Equipment cool down info")]
    public float flaskCooldown;

    [Header("Data Base")]
    public List<ItemData> itemDataBase;
    public List<InventoryItem> loadedItems;  // item
    public List<ItemDataEquipment> loadedEquipment;  // equipment

    public Action equipmentStashSlotFull;
    public Action onFlaskUse;

    // instance -> control all slots
    public ItemSlot_UI[] GetEquipmentStashSlot()
    {
        return equipmentStashSlot;
    }

    public StatSlot_UI[] GetStatSlot()
    {
        return statSlot;
    }


    // do searching container here(using GetComponent to find the script component/Inventory)
    private void Awake()
    {
        currentEquipmentSlot = currentEquipmentSlotParent.GetComponentsInChildren<EquipmentSlot_UI>();
        equipmentStashSlot = equipmentStashSlotParent.GetComponentsInChildren<ItemSlot_UI>(); 
        materialStashSlot = materialStashSlotParent.GetComponentsInChildren<ItemSlot_UI>();    
        statSlot = statSlotParent.GetComponentsInChildren<StatSlot_UI>();

        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);
    }

    void Start()
    {
        currentEquipment = new List<InventoryItem>();
        currentEquipmentDictionary = new Dictionary<ItemDataEquipment, InventoryItem>();
        equipmentStash = new List<InventoryItem>();
        equipmentStashDictionary = new Dictionary<ItemData, InventoryItem>();
        materialStash = new List<InventoryItem>();
        materialStashDictionary = new Dictionary<ItemData, InventoryItem>();

        AddStartingItems();

        UpdateSlotUI();
    }

    void AddStartingItems()
    {
        // Saved equipment is equipped straight away; it is not in the still-empty stash, so the
        // RemoveItem inside EquipItem finds nothing to take.
        if(loadedEquipment.Count > 0)
        {
            foreach (var __loadedEquipment in loadedEquipment)
            {
                EquipItem(__loadedEquipment);
            }
        }

        if(loadedItems.Count > 0)
        {
            foreach (var item in loadedItems)
            {
                // A saved stack of 3 becomes three AddItem calls: the first creates the entry at 1
                // and the next two raise it to 3, each call redrawing the slots.
                for (int i = 0; i < item.stackSize; i++)
                {
                    AddItem(item.data);
                }

            }

            // Returning here lets saved items replace the starting items; with no saved items the
            // starting items are added, even if saved equipment was equipped above.
            return;
        }

        foreach (InventoryItem item in startThingsInPlayer)
        {
            AddItem(item.data);
        }
    }

    void UpdateSlotUI()
    {
        CleanAllSlots();

        UpdateAllSlots();
    }

    void UpdateAllSlots()
    {
        for (int i = 0; i < currentEquipmentSlot.Length; i++)
        {
            foreach(KeyValuePair<ItemDataEquipment, InventoryItem> __item in currentEquipmentDictionary)
            {
                if(__item.Key.equipmentType == currentEquipmentSlot[i].slotType)
                {
                    currentEquipmentSlot[i].UpdateSlot(__item.Value);
                }
            }
        }

        // Math.Min bounds the index by both the slot array and the list; entries past the last
        // slot are kept but not drawn.
        for (int i = 0; i < Math.Min(equipmentStashSlot.Length,equipmentStash.Count ); i++)
        {
            equipmentStashSlot[i].UpdateSlot(equipmentStash[i]);
        }

        for (int i = 0; i < Math.Min(materialStashSlot.Length, materialStash.Count ); i++)
        {
            materialStashSlot[i].UpdateSlot(materialStash[i]);
        }
    }

    void CleanAllSlots()
    {
        for (int i = 0; i < currentEquipmentSlot.Length; i++)
        {
            currentEquipmentSlot[i].CleanUpSlot();
        }

        for (int i = 0; i < equipmentStashSlot.Length; i++)
        {
            equipmentStashSlot[i].CleanUpSlot();
        }

        for (int i = 0; i < materialStashSlot.Length; i++)
        {
            materialStashSlot[i].CleanUpSlot();
        }
    }

    public void EquipItem(ItemDataEquipment _equipment)
    {
        // A new InventoryItem at stack 1 is recorded as worn, never the stash entry itself, so the
        // stash keeps its own count.
        InventoryItem _inventoryItem = new InventoryItem(_equipment);
        ItemDataEquipment _oldEquipment = null;

        // Takes the first worn piece sharing the type; with at most one equipped piece per type
        // there is never a second.
        foreach(KeyValuePair<ItemDataEquipment, InventoryItem> __item in currentEquipmentDictionary)
        {
            if(__item.Key.equipmentType == _equipment.equipmentType) 
            {
                _oldEquipment = __item.Key;
                break;
            }
        }

        // Taking the copy out before unequipping can free a stash slot, so the old piece may
        // return to a stash that was full; a stack above 1 only loses one.
        RemoveItem(_equipment);// equip 从backpack转移入慈航
        if (_oldEquipment != null)
        {
            UnequipItem(_oldEquipment);
        }

        currentEquipment.Add(_inventoryItem);
        // Re-equipping the same data does not hit a duplicate key here, because the type match
        // above has already unequipped and removed it.
        currentEquipmentDictionary.Add(_equipment, _inventoryItem);

        _equipment.AddModifiers();  // 装备button -> set up Attribute of player
        _equipment.TurnOnEffect();

        UpdateSlotUI();
        if (_equipment.equipmentType == EquipmentType.Flask)
        {
            PlayerManager.instance.player.isEquippedFlask = true;
        }
    }

    public void UnequipItem(ItemDataEquipment _oldEquipment)
    {
        // 1. remove a player attributes
        // 2. remove from currentEquipment list
        // 3. remove from currentEquipmentDictionary
        // 4. add back items to equipmentStash
        InventoryItem _inventoryItem;
        // Only the two collection removals depend on the lookup; modifiers, effects and the return
        // to the stash below run either way.
        if(currentEquipmentDictionary.TryGetValue(_oldEquipment, out _inventoryItem))
        {
            currentEquipment.Remove(_inventoryItem);
            currentEquipmentDictionary.Remove(_oldEquipment);
        }

        _oldEquipment.RemoveModifiers(); // remove modifier & turn off effect -> set up Attribute of player
        _oldEquipment.TurnOffEffect();
        // Goes back through the stash-full check, so with a full stash and no existing stack the
        // piece is dropped in front of the player.
        AddEquipment2Inventory(_oldEquipment);
        // 拆下后放回道具栏
        if (_oldEquipment.equipmentType == EquipmentType.Flask)
        {
            PlayerManager.instance.player.isEquippedFlask = false;
        }

    }


    // _item here is selected item button
    public void AddItem(ItemData _item)
    {
        if(_item.itemType == ItemType.Equipment)
        {
            Add2EquipmentStash(_item);
        }
        else if(_item.itemType == ItemType.Material)
        {
            Add2MaterialStash(_item);
        }

        UpdateSlotUI();
    }

    void Add2MaterialStash(ItemData _item)
    {
        InventoryItem _inventoryItem;
        // An existing entry gains one stack; a new entry starts at 1, as the InventoryItem
        // constructor calls AddStack once.
        if (materialStashDictionary.TryGetValue(_item, out _inventoryItem))
        {
            _inventoryItem.AddStack();
        }
        else
        {
            InventoryItem newItem = new InventoryItem(_item);
            materialStash.Add(newItem);

            // key = _item -> value (material _inventoryItem)
            materialStashDictionary.Add(_item, newItem);
        }


    }

    void Add2EquipmentStash(ItemData _item)
    {
        InventoryItem _inventoryItem;
        if(equipmentStashDictionary.TryGetValue(_item, out _inventoryItem))
        {   
            _inventoryItem.AddStack();
        }
        else
        {
            InventoryItem newItem = new InventoryItem(_item);
            equipmentStash.Add(newItem);

            // key = _item -> value (equipment _inventoryItem)
            equipmentStashDictionary.Add(_item, newItem);
        }


    }

    /// <summary>
    /// Removes one copy: an entry at stack 1 or below leaves both list and dictionary, a larger one
    /// is decremented. Both stashes are checked, so data present in each loses one from each; data
    /// in neither just redraws.
    /// </summary>
    public void RemoveItem(ItemData _item)
    {
        InventoryItem _inventoryItem;
        if (equipmentStashDictionary.TryGetValue(_item, out _inventoryItem))
        {
            if (_inventoryItem.stackSize <= 1)
            {
                equipmentStash.Remove(_inventoryItem);
                equipmentStashDictionary.Remove(_item);
            }
            else
                _inventoryItem.RemoveStack();
        }

        InventoryItem _materialItem;
        if( materialStashDictionary.TryGetValue(_item, out _materialItem))
        {
            if(_materialItem.stackSize <= 1)
            {
                materialStash.Remove(_materialItem);
                materialStashDictionary.Remove(_item);
            }
            else
                _materialItem.RemoveStack();
        }


        UpdateSlotUI();

    }

    /// <summary>
    /// Checks every requirement before consuming anything, so a failed check leaves the stash as it
    /// was; e.g. needing 3 of a material with 2 stored returns false at once.
    /// </summary>
    public bool TryCraft(ItemDataEquipment _item2Craft, List<InventoryItem> _reuqiredMaterials)
    {
        Dictionary<InventoryItem, int> _materialsToUse = new Dictionary<InventoryItem, int>();
        for (int i = 0;i < _reuqiredMaterials.Count;i++)
        {
            InventoryItem __material;
            if(materialStashDictionary.TryGetValue(_reuqiredMaterials[i].data, out __material))
            {
                if (__material.stackSize >= _reuqiredMaterials[i].stackSize)
                {
                    // able to deduce stackSize
                    _materialsToUse.Add(__material, _reuqiredMaterials[i].stackSize);

                }
                else
                {
                    return false; 
                }
            }
            else
                return false;
        }

        // finished crafting
        foreach(KeyValuePair<InventoryItem, int> __keypair in _materialsToUse)
        {
            // One RemoveItem per unit, so a cost of 3 is three calls and three redraws; looping
            // over _materialsToUse rather than the stash dictionary lets RemoveItem change the
            // stash mid-loop.
            for (int j = 0;j< __keypair.Value; j++)
                RemoveItem(__keypair.Key.data);
        }

        // The crafted piece goes through the stash-full check, so with a full stash it is dropped
        // in front of the player and true is still returned.
        AddEquipment2Inventory(_item2Craft);

        return true;
    }

    public void AddEquipment2Inventory(ItemDataEquipment _equipment)
    {
        // A piece already stashed always stacks; a new one needs a free slot, counted as
        // equipmentStash entries against the equipmentStashSlot length, e.g. 12 entries and 12
        // slots drop it instead.
        if (equipmentStashDictionary.ContainsKey(_equipment)==false)  // do not have this equipment in backpack Inventory
        {
            if(equipmentStash.Count >= equipmentStashSlot.Length)  // 栏位卡满
            {
                PlayerManager.instance.player.playerStats.playerDropSystem.DropItemInfrontOfPlayer(_equipment);
                return;
            }
            else
            {
                AddItem(_equipment);
                return;
            }
        }

        AddItem(_equipment);  // _equipment stacks up in backpack
    }

    public void AddMaterial2Inventroy(ItemData _material)
    {
        if(!materialStashDictionary.ContainsKey(_material))
        {
            if(materialStash.Count >= materialStashSlot.Length)
            {
                PlayerManager.instance.player.playerStats.playerDropSystem.DropItemInfrontOfPlayer(_material);
                return;
            }
            else
            {
                AddItem(_material);
                return;
            }

        }

        AddItem(_material);  // _material stacks up in backpack

    }


    public List<InventoryItem> GetCurrentEquipmentList() { return currentEquipment; }
    public List<InventoryItem> GetEquipemntList() { return equipmentStash; }

    public List<InventoryItem> GetMaterialList() { return materialStash; }

    public ItemDataEquipment GetEquipmentByType(EquipmentType _equipmentType)
    {
        foreach(KeyValuePair<ItemDataEquipment,InventoryItem> __item in currentEquipmentDictionary)
        {
            if (__item.Key.equipmentType == _equipmentType)
                return __item.Key;
        }

        return null;
    }

    public void LoadData(GameData _data)
    {
        foreach(KeyValuePair<string, int> __item in _data.inventory)
        {
            // create a list with item data base, all item in item data base is iteminventory
            foreach (ItemData __itemDataBase in itemDataBase)
            {

                // Every database entry with this id is taken, so an id listed twice in the
                // database loads the item twice.
                if (__itemDataBase != null && __itemDataBase.itemId == __item.Key)
                {
                    InventoryItem item = new InventoryItem(__itemDataBase);
                    item.stackSize = __item.Value;

                    loadedItems.Add(item);

                }
            }
        }

        foreach (string __loadedEquipment in _data.equipmentId)
        {
            foreach (ItemData __itemDataBase in itemDataBase)
            {
                if (__itemDataBase != null && __itemDataBase.itemId == __loadedEquipment)
                {
                    // The as-cast gives null for data that is not ItemDataEquipment, so each saved
                    // equipment id must name an equipment asset.
                    if((__itemDataBase as ItemDataEquipment).equipmentType == EquipmentType.Flask)
                        PlayerManager.instance.player.isEquippedFlask = true;

                    loadedEquipment.Add(__itemDataBase as ItemDataEquipment);
                }
            }
        }

        PlayerManager.instance.player.flaskCooldownTimer = _data.flaskTimer;   // cool down load here
    }

    public void SaveData(ref GameData _data)
    {
        _data.inventory.Clear();
        _data.equipmentId.Clear();

        foreach (KeyValuePair<ItemData, InventoryItem> __item in equipmentStashDictionary)
        {
            _data.inventory.Add(__item.Key.itemId, __item.Value.stackSize);
        }

        // Both stashes write into the same inventory map keyed by itemId, and on load each id is
        // routed to a stash by its item type through AddItem.
        foreach (KeyValuePair<ItemData, InventoryItem> __item in materialStashDictionary)
        {
            _data.inventory.Add(__item.Key.itemId, __item.Value.stackSize);
        }

        // Worn pieces store only their ids; LoadData and AddStartingItems equip them again without
        // passing through the stash.
        foreach(KeyValuePair<ItemDataEquipment, InventoryItem> __item in currentEquipmentDictionary)
        {
            _data.equipmentId.Add(__item.Key.itemId);
        }

        _data.flaskTimer = PlayerManager.instance.player.flaskCooldownTimer;   // cool down save here
    }
}
