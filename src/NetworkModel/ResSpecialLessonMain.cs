/*
 * Reply of produce/special/main: an isNew flag and the player's current money.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// 特別支援：メイン
    /// </summary>
    public class ResSpecialLessonMain : BaseResponse
    {
        [JsonField]
        public bool isNew { get; private set; }  // 新規判定
        [JsonField]
        public long money { get; private set; }  // お金

        // APIのURL定義
        public static string ApiName = "produce/special/main";
    }

}
