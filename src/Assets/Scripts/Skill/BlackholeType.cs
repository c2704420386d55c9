/// <summary>
/// None is the zero value, so a default field means no blackhole.
/// </summary>
public enum BlackholeType
{
    None,
    Blackhole
}
