public enum DashType
{
    /// <summary>
    /// None is the zero value and therefore the default.
    /// </summary>
    None,
    Regular,
    SwordTime,
    Clone
}
