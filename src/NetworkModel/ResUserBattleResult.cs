using Donuts;
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary> バトル結果API </summary>
    public class ResUserBattleResult : BaseResponse, IResBattleResult
    {
        public static string ApiName = "stage/battle/result";
        /// <summary> 相手のユーザー状況 </summary>
        [JsonField]
        public EnemyUserStatus enemyUserStatus { get; private set; }
        /// <summary> バトル詳細情報 </summary>
        [JsonField]
        public Battle battle { get; private set; }
    }
    public class EnemyUserStatus
    {
        /// <summary> ユーザーID </summary>
        [JsonField]
        public long userId { get; private set; }
    }
}
