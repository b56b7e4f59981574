/// <summary>
/// Gives a Rarity sort order equal to its enum value, raised by four for the two platinum values.
/// </summary>
public static class RarityExtention
{
    /// <summary>-プラチナに対する付加ソート値</summary>
    const int SortWeightForPlatinum = 4;
    
    /// <summary>レアリティの定義順を取得</summary>
    public static int GetOrder(this Rarity self)
    {
        var coefforPlatinum = self.HasPlatinum() ? SortWeightForPlatinum : 0;
        var order = (int)self + coefforPlatinum;
        return order;
    }

    /// <summary>プラチナ付きのレアリティか</summary>
    public static bool HasPlatinum(this Rarity self)
    {
        // Only these two values count as platinum.
        return self == Rarity.Platinum || self == Rarity.PlatinumS;
    }
}
