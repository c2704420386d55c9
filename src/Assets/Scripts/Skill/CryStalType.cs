public enum CryStalType
{
    /// <summary>
    /// None is the zero value and therefore the default.
    /// </summary>
    None,
    CrystalOre,
    PureCrystal,
    AncientCrystal
}
