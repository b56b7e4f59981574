using System.Collections.Generic;

/// <summary>
/// アイコンリストのParentで使うデータのインターフェース
/// </summary>
/// <typeparam name="T">IIconListChildDataを継承したClassで利用可</typeparam>
public interface IIconListParentData<T> where T : IIconListChildData
{
	/// <summary>
	/// アイコンリストの仕切り用データリスト
	/// </summary>
	List<T> ChildListData { get ;set; }
}


/// <summary>
/// アイコンリストのSubで使うデータのインターフェース
/// </summary>
public interface IIconListChildData : IListData
{
	/// <summary>
	/// Subのデータリストが空かどうか
	/// </summary>
	bool IsEmpty { get ;set; }
}

/// <summary>
/// アイコンリストで使用するデータのインターフェース
/// </summary>
public interface IListData
{
    /// <summary>
    /// 選択されているか
    /// </summary>
    /// <remarks>
    /// falseは「×」、trueは「選択中(青の囲み)」が表示される
    /// </remarks>
    bool IsSelected { get ;set; }

    /// <summary>
    /// ピックアップされているか
    /// </summary>
    /// <remarks>falseは非表示、trueは「PickUp」が表示される</remarks>
    bool IsPickuped { get ;set; }
}
