/// <summary>
/// Wraps one team battle attack log entry for a scroll list, looking up its CardMaster row by
/// readerFaceId when constructed and holding selection and pickup flags.
/// </summary>
public class AttackLogListData : IListData
{
    public AttackLogListData(NetworkModel.TeamBattleAttackLog data)
    {
        Data = data;
        Master = CardMaster.GetByPK(data.readerFaceId);
    }

    public bool IsSelected
    {
        get;
        set;
    }

    public bool IsPickuped
    {
        get;
        set;
    }

    public NetworkModel.TeamBattleAttackLog Data
    {
        get;
        private set;
    }

    public CardMaster Master
    {
        get;
        private set;
    }
}
