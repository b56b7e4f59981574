using Donuts.Datas;

/// <summary>
/// ポリモーフィズム化した概念的なメニューに必要なデータ
/// </summary>
public abstract class TabListMenuData {
  /// <summary>
  /// ガシャ系のボタンなどを形成するために使われる説明文
  /// </summary>
  [JsonField]
  public string description { get; protected set; }

  /// <summary>
  /// メニューノード自体の画像
  /// </summary>
  public abstract string MenuPath { get; }
}
