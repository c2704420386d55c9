// The host's part: what every level scene holds (the UI, the managers, the player), built in one order.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Level
{
    public string sceneName;
    public GameObject canvas;
    public GameObject managers;
    public GameObject player;
    public GameObject world;
    public readonly Dictionary<string, SkillTreeSlot_UI> skillSlots = new();
    public readonly Dictionary<string, GameObject> named = new();
    // the character panel's slot parents (UIBuilder makes them, Inventory reads them)
    public Transform currentEquipmentParent, equipmentStashParent, materialStashParent, statSlotParent;
    // every item asset (Inventory.itemDataBase), the starting items, the pickup prefab, the enemies' past crystal
    public readonly List<ItemData> items = new();
    public readonly List<InventoryItem> startItems = new();
    public GameObject itemPrefab, pastCrystalPrefab;
    // the craft panel's slot parent (UIBuilder.CraftSlot adds a slot there), the shop and its tabs (fill a tab's "goods")
    public Transform craftSlotParent;
    public Shop_UI shop;
    public GoodsList_UI[] goodsTabs;

    public static void Build(string _sceneName, Action<Level> _world)
    {
        var level = new Level { sceneName = _sceneName };
        UIBuilder.Build(level);
        Managers.Build(level);
        PlayerBuilder.Build(level);
        UIBuilder.Wire(level);
        _world(level);
    }
}
