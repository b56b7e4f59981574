/// <summary>
/// プレゼント画面のスクロールリストクラス
/// </summary>
public class PresentScrollList : ScrollListBase<PresentParentListData> { }
