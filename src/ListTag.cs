/// <summary>
/// The tag names of the battle's projectiles and items, as the objects carry them.
/// </summary>
public static class ListTag
{
    /// <summary>The player's bullets.</summary>
    public const string TAG_DANTA = "DanTa";
    public const string TAG_DANTA2 = "DanTa2";
    /// <summary>The player's rockets.</summary>
    public const string TAG_DAN5 = "Dan5";
    /// <summary>The enemies' bullets.</summary>
    public const string TAG_DANDICH = "DanDich";
    public const string TAG_DANDICH2 = "DanDich2";
    /// <summary>Gold dropped by enemies.</summary>
    public const string TAG_ITEMGOLD = "ItemGold";
}
