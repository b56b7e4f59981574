/*
 * Reply of story/preparation before a story boss battle. It gives the party's leader card, name,
 * average level and type, plus the background image and music names. It holds flat values only,
 * with no nested types.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// ストーリーバトル：バトル情報
    /// </summary>
    public class ResStoryBossBattlePreparation : BaseResponse
    {
        // APIのURL定義
        public static string ApiName = "story/preparation";

        [JsonField]
        public long leaderCardId { get; private set; }               // リーダユニット
        [JsonField]
        public string partyName { get; private set; }                   // パーティー名
        [JsonField]
        public long partyLevel { get; private set; }                 // パーティー平均Lv
        [JsonField]
        public long partyType { get; private set; }                  //パーティー属性
        [JsonField]
        public string bgImageName { get; private set; }             // 背景画像名
        [JsonField]
        public string bgmSoundName { get; private set; }             // BGM名
    }
}
