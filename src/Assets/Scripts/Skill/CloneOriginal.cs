public enum CloneOriginal
{
    /// <summary>
    /// Null is the zero value and therefore the default clone origin.
    /// </summary>
    Null,
    PlayerDash,
    PlayerBlackhole
}
