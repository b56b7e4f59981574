/// <summary>
/// Wraps one user legend for the list, with selection flags and a VoiceDownloadMaster looked up by
/// legend id when constructed.
/// </summary>
public class LegendListData : IListData
{
    public LegendListData(NetworkModel.UserLegend data)
    {
        Data = data;
        VoiceMaster = VoiceDownloadMaster.GetByPK(3, data.legendId);
    }

    public bool IsSelected { get; set; }

    public bool IsPickuped { get; set; }

    public NetworkModel.UserLegend Data { get; private set; }

    public VoiceDownloadMaster VoiceMaster { get; private set; }
}
