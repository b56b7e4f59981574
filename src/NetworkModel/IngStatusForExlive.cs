using Donuts.Network;
using Donuts.Datas;
using LZ4;
using UnityEngine;

namespace NetworkModel
{
    /// <summary>
    /// アイング情報格納クラス
    /// </summary>
    public class IngStatusForExlive
    {
        /// <summary>  獲得アイングレベル </summary>
        [JsonField]
        public long getLevel { get; private set; }

        /// <summary>  総合アイングレベル </summary>
        [JsonField]
        public long totalLevel { get; private set; }

        /// <summary>  獲得アイング経験値 </summary>
        [JsonField]
        public long getExp { get; private set; }

        /// <summary>  総合アイング経験値 </summary>
        [JsonField]
        public long totalExp { get; private set; }
    }
}
