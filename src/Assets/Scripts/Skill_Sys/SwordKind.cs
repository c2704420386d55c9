public enum SwordKind
{
    None,
    WoodSword,
    IronSword,
    SteelSword
}
