public enum ParryType
{
    /// <summary>
    /// The order matters: Skill_Parry compares with &gt;=, so each level includes the effects below
    /// it.
    /// </summary>
    None,
    Wooden,
    Durable,
    Royal
}
