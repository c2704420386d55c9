/// <summary>
/// Conversation kinds an NPC can offer: ordinary talk or a shop.
/// </summary>
public static class Enums
{
    public enum TalkType
    {
        Normal,
        Shop
    }
}
