/// <summary>
/// The kinds of site on the jack event map, as stored in JackSiteMaster.Type (0 home, 1 normal, 2 boss; the same
/// order as JackMapSite.Type).
/// </summary>
public static class JackMapMaster
{
    public enum Type
    {
        PlayerBase,
        Normal,
        Boss
    }
}
