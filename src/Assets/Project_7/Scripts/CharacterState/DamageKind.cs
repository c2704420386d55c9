/// <summary>
/// Three damage kinds, numbered zero to two in declaration order.
/// </summary>
public enum DamageKind
{
    Physics,
    Magic,
    Truth
}
