/// <summary>
/// Two item categories: zero for materials, one for equipment.
/// </summary>
public enum ItemType
{
    Material,
    Equipment
}
