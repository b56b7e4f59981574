using Donuts.Datas;

/// <summary>
/// ガチャ的なメニューノードに必要なデータ
/// </summary>
public abstract class GachaLikeItem : TabListMenuData {
  /// <summary>
  /// webviewで開くページ
  /// </summary>
  [JsonField]
  public string url { get; private set; }

  /// <summary>
  /// ガチャバナーの画像
  /// </summary>
  public virtual string BannerPath {
    // Null means no banner; subclasses override this to supply a path.
    get {
      return null;
    }
  }

  /// <summary>
  /// webviewを開くボタンの画像
  /// </summary>
  public virtual string WebViewButtonPath {
    // Used with ".png" appended, so overrides should return a path without an extension.
    get {
      return null;
    }
  }
}
