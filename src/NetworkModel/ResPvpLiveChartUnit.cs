/*
 * Describes the livepvp/unit reply used when choosing a song and unit. It holds a time limit, a
 * PvpEventChart array whose entries pair a selection flag with a chart, and the PvP stamina
 * recovery data.
 */
using Donuts.Datas;
using Donuts.Network;
using Live.Pvp;

namespace NetworkModel
{
    /// <summary>
    /// PVP：楽曲・ユニット選択情報
    /// </summary>
    public class ResPvpLiveChartUnit : BaseResponse
    {
        [JsonField]
        public long timeLimit { get; private set; }                        // タイムリミット
        [JsonField]
        public PvpEventChart[] pvpEventChartList { get; private set; }      // PVPイベントチャートリスト
        [JsonField]
        public EventCpForPvp eventCp { get; private set; }                  // イベントスタミナ回復情報

        // APIのURL定義
        public static string ApiName = "livepvp/unit";
    }

    /// <summary>
    /// PVPイベントチャート
    /// </summary>
    public class PvpEventChart
    {
        [JsonField]
        public bool isSelected { get; private set; }
        /// <summary>
        /// Holds a single Chart, not an array.
        /// </summary>
        [JsonField]
        public Chart chartList { get; private set; }    // チャート
    }
}
