/// <summary>
/// Card types for live play, with notype as value 0.
/// </summary>
public enum LiveCardType
{
    notype,
    vocal,
    variety,
    model,
    player,
    dancer,
}
