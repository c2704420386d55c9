/// <summary>
/// Seven damage types; None is zero, so it is the default for any unset field.
/// </summary>
public enum DamageType
{
    None,
    Regular,
    Past,
    SwordFly,
    Frozen,
    Thunder,
    Fired
}
