public enum SwordType
{
    None,
    Regular,
    BounceSword,
    LightingSword,
    InfSword
}
