/*
 * Response for choosing a battle opponent. It returns the changed user status, a list of candidate
 * enemies and the collection item gained by defeating one. Each Enemy gives the user's id, name,
 * level and user type, friend count and friend limit, win and loss counts, and profile card.
 */
using Donuts;
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    public class ResUserBattleSelectPlayer : BaseResponse
    {
        public static string ApiName = "stage/battle/select";
        [JsonField]
        public UserStatusForPointChange userStatus { get; private set; }
        [JsonField]
        public TargetCollection targetCollection { get; private set; }
        [JsonField]
        public Enemy[] enemyList { get; private set; }
    }

    public class Enemy
    {
        [JsonField]
        public long userId { get; private set; }
        [JsonField]
        public string userName { get; private set; }
        [JsonField]
        public long level { get; private set; }
        [JsonField]
        public long userTypeId { get; private set; }
        [JsonField]
        public long friendNum { get; private set; }
        [JsonField]
        public long maxFriendNum { get; private set; }
        /// <summary>
        /// Wins and losses are separate counts; a win rate computed from them has to handle both
        /// being 0.
        /// </summary>
        [JsonField]
        public long winNum { get; private set; }
        [JsonField]
        public long loseNum { get; private set; }
        [JsonField]
        public long profileCardId { get; private set; }
    }

    /// <summary> この方を倒すと </summary>
    public class TargetCollection
    {
        /// <summary> コレクションアイテムID (敵が棄てていったコレクションアイテムのID) </summary>
        [JsonField]
        public long collectionItemId { get; private set; }
        /// <summary> 所持数 </summary>
        [JsonField]
        public long retentionNum { get; private set; }
    }
}
