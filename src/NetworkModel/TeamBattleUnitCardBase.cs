/*
 * Server data for a card's status, group and position within a team battle unit.
 */
using NetworkModel;
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// All three fields are filled from JSON and are read-only to other code.
    /// </summary>
    public class TeamBattleUnitCardBase
    {
        /// <summary>
        /// カードの状態
        /// </summary>
        [JsonField]
        public long cardStatus { get; private set; }


        /// <summary>
        /// 所属グループ
        /// </summary>
        [JsonField]
        public long group { get; private set; }

        /// <summary>
        /// 所属している位置
        /// </summary>
        [JsonField]
        public long position { get; private set; }
    }
}
