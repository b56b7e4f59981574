/*
 * Response for the battle history API. It holds a list of past battles, each with the opponent's
 * id, name and profile card, the result, the collection item and money involved, the battle type
 * and a trap flag.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;
    using System.Runtime.CompilerServices;

    public class ResBattleHistory : BaseResponse
    {
        public static string ApiName = "stage/battle/history";
        [JsonField]
        public HistoryForBattleHistory[] historyList { get; private set; }
    }
    public class HistoryForBattleHistory
    {
        [JsonField]
        public long userId { get; private set; }
        [JsonField]
        public string userName { get; private set; }
        [JsonField]
        public string battleDate { get; private set; }
        [JsonField]
        public long profileCardId { get; private set; }
        [JsonField]
        public long winOrLose { get; private set; }
        [JsonField]
        public long collectionItemId { get; private set; }
        [JsonField]
        public long money { get; private set; }
        [JsonField]
        public long battleType { get; private set; }
        [JsonField]
        public bool trapFlg { get; private set; }
    }
}
