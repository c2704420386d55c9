public enum ElementsType
{
    /// <summary>
    /// A crystal with None matches no branch, so it only sticks and fades.
    /// </summary>
    None,
    Frozen,
    Thundered,
    Fired
}
