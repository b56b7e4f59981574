/// <summary>
/// Two kinds of live stage background: SpriteStudio is 0 and CriMovie is 1.
/// </summary>
public enum LiveStageBgType
{
    SpriteStudio,
    CriMovie,
}
