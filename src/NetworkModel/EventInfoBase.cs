using Donuts.Network;
using Donuts.Datas;
using LZ4;
using UnityEngine;

namespace NetworkModel
{
    /// <summary>
    /// イベント共通情報格納クラス
    /// </summary>
    public class EventInfoBase
    {
        /// <summary>  ランキングアドレス </summary>
        [JsonField]
        public string rankingUrl { get; private set; }

        /// <summary>  リワードアドレス </summary>
        [JsonField]
        public string rewardUrl { get; private set; }

        /// <summary>  ルール上の数値 </summary>
        [JsonField]
        public long numRule { get; private set; }

        /// <summary> イベント状態 </summary>
        [JsonField]
        public long eventStatus { get; private set; }

        /// <summary>  イベント開始時間 </summary>
        [JsonField]
        public long startTime { get; private set; }

        /// <summary> イベント終了時間 </summary>
        [JsonField]
        public long endTime { get; private set; }

        /// <summary> イベントの情報文言データ </summary>
        [JsonField]
        public string message { get; private set; }

        /// <summary> イベントのアイテム名 </summary>
        [JsonField]
        public string eventItemName { get; private set; }
    }
}
