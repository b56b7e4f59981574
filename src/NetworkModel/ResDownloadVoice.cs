/*
 * Response for the voice download setup call; it adds a file path to the fields of
 * ResDownloadBase.
 */
namespace NetworkModel
{
    using Donuts;
    using Donuts.Datas;
    using Donuts.Network;

    /// <summary> ボイスダウンロードAPI </summary>
    public class ResDownloadVoice : ResDownloadBase
    {
        public static string ApiName = "setup/voice/result";

        /// <summary> ファイルパス </summary>
        [JsonField]
        public string path { get; private set; }
    }
}
