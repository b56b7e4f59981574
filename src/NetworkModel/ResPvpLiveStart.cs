/*
 * Reply of livepvp/start: the regular ResLiveStageStart data, plus the three PvP timing fields
 * shared with the preparation and result replies, plus the current PvP stamina as EventCpForPvp.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// スタート通信
    /// </summary>
    public class ResPvpLiveStart : ResLiveStageStart, IResPvpBase
    {
        [JsonField]
        public long timeLimit { get; private set; }             // タイムリミット
        [JsonField]
        public long nextConnectionFrame { get; private set; }   // 次回通信フレーム
        [JsonField]
        public long userNextAction { get; private set; }        // ユーザー動作
        [JsonField]
        public EventCpForPvp eventCp { get; private set; }      // PVPスタミナ

        // APIのURL定義
        public static string ApiName = "livepvp/start";
    }
}
