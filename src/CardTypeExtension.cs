/// <summary>
/// Treats any CardType ordered at or below Dancer, plus NoType, as lower.
/// </summary>
public static class CardTypeExtension
{
    /// <summary>
    /// 下位タイプであるかどうか
    /// </summary>
    public static bool IsLowerType(this CardType self)
    {
        return self <= CardType.Dancer || self == CardType.NoType;
    }
}
