/*
 * Response base for download requests that discards cached character images when the server's
 * image revision differs from the saved one. CheckRevision deletes the numbered files 0 through
 * MaxNum, 49 in all, under the local file path. It then stores the new revision as an int and
 * hands the server image path to the optional panel.
 */
using System.IO;
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// ダウンロードリクエストのResponse基底
    /// ダウンロードリクエストを送ったときに継承されているクラスからのResponse
    /// </summary>
    public class ResDownloadBase : BaseResponse
    {
        /// <summary> キャラ画像ファイル名 </summary>
        public const string ImageName = "download_chara_{0:D2}.png";

        /// <summary> 最大ダウンロード数 </summary>
        const int MaxNum = 48;

        /// <summary>
        /// 画像ファイルパス
        /// </summary>
        [JsonField]
        public string imagePath { get; private set; }

        /// <summary>
        /// 画像ファイルリビジョン
        /// </summary>
        [JsonField]
        public long imageRev { get; private set; }

        /// <summary>
        /// レスポンスを確認してキャッシュされているDL画像を判定。
        /// </summary>
        public void CheckRevision(DownloadCharaPanel charaPanel = null)
        {
            // リビジョンが変わっているかチェック
            if (this.imageRev != SaveManager.GetInt(SaveKey.imageRev))
            {
                // リビジョンが変わってたら、キャッシュはクリア
                for (int i = 0; i <= MaxNum; i++)
                    File.Delete(ResourceManager.Instance.LocalFilePath + string.Format(ImageName, i));

                // その時のリビジョンを保存
                SaveManager.SetInt(SaveKey.imageRev, (int)this.imageRev);
            }

            // The panel receives the path whether or not the cache was cleared.
            if (charaPanel != null)
                charaPanel.ServerPath = this.imagePath;
        }
    }
}
