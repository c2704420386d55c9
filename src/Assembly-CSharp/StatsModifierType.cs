/// <summary>
/// A single modifier kind, pinned to the explicit underlying value 35.
/// </summary>
public enum StatsModifierType
{
    SwordFlyBuff = 35
}
