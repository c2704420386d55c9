/// <summary>
/// Four equipment categories, numbered zero to three in declaration order.
/// </summary>
public enum EquipmentType
{
    Weapon,
    Armor,
    Amulet,
    Flask
}
