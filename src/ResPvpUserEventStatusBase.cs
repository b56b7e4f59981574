using NetworkModel;
using Donuts.Network;
using Donuts.Datas;

/// <summary>
/// PVPイベント状態情報のレスポンス
/// </summary>
public class ResPvpUserEventStatusBase : ResPvpEventStatus
{
    /// <summary>
    /// 現在のレートポイント
    /// </summary>
    [JsonField]
    public long rating { get; private set; }

    /// <summary>
    /// ユーザー階級
    /// </summary>
    [JsonField]
    public long ratingClass { get; private set; }

    /// <summary>
    /// PvP試合の結果情報
    /// </summary>
    [JsonField]
    public MatchResultInfo[] matchResultInfo { get; private set; }

    /// <summary>
    /// 現在何連勝中か
    /// </summary>
    [JsonField]
    public long straightWins { get; private set; }
}
