/*
 * Reply of livepvp/item after a stamina recovery item is used: the new PvP stamina state and the
 * item record. userItemList holds one UserItem, not an array.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// ライブPVP：スタミナ回復アイテム使用
    /// </summary>
    public class ResPvpLiveItem : BaseResponse
    {
        [JsonField]
        public EventCpForPvp userPvpEventStarRecoveryStatus { get; private set; }           // PVPスタミナ
        [JsonField]
        public UserItem userItemList { get; private set; }                        // ユーザアイテムリスト
        
        // APIのURL定義
        public static string ApiName = "livepvp/item";
    }
}
