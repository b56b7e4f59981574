/*
 * Response for the episode screen. It carries a JSON file name, the open state of episodes, the
 * user's friend points and a web view URL. EpisodeInfo is the one part with methods, and they
 * replace openIds and newIds with new arrays.
 */
using Donuts;
using Donuts.Datas;
using Donuts.Network;
using System.Linq;

namespace NetworkModel
{
    public class ResEpisodeMain : BaseResponse
    {
        public static string ApiName = "episode/main";
        [JsonField]
        public string jsonFileName { get; private set; }
        [JsonField]
        public EpisodeInfo episodeInfo { get; private set; }
        [JsonField]
        public UserStatusForEpisode userStatus { get; private set; }
        [JsonField]
        public string webViewUrl { get; private set; }
    }
    /// <summary> エピソードの開放状態と、新規開放状態のエピソード情報 </summary>
    public class EpisodeInfo
    {
        /// <summary> 開放されているLesson </summary>
        [JsonField]
        public long[] openIds { get; private set; }
        /// <summary> 新規開放Lessonのみ出力 </summary>
        [JsonField]
        public long[] newIds { get; private set; }

        /// <summary> IDに該当するエピソードを新規開放へ追加 </summary>
        public void AddNewEpisode(long episodeId)
        {
            // Concat does not remove duplicates, so adding an id that is already in newIds lists
            // it twice.
            newIds = newIds.Concat(new[] { episodeId }).ToArray();
        }
        /// <summary> 指定したIDを新規開放→開放済みに変更 </summary>
        public void AddOpenEpisode(long episodeId)
        {
            // Except removes every copy of the id from newIds and also collapses duplicates among
            // the remaining ids. The id is appended to openIds even if it is already there.
            newIds = newIds.Except(new[] { episodeId }).ToArray();
            openIds = openIds.Concat(new[] { episodeId }).ToArray();
        }
    }

    public class UserStatusForEpisode
    {
        /// <summary> 利用可能スタミナ </summary>
        [JsonField]
        public long friendPoint { get; private set; }
    }
}
