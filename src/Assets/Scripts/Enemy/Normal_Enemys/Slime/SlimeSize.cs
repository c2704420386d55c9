public enum SlimeSize
{
    Small,
    Medium,
    Large
}
