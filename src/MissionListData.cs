/// <summary>
/// List entry wrapping one user mission; the node reads achieved and rewardReceived from Mission to
/// choose its buttons.
/// </summary>
public class MissionListData : IListData
{
    public MissionListData(NetworkModel.UserMission mission)
    {
        // Entries always start unselected and not picked up.
        this.IsSelected = false;
        this.IsPickuped = false;

        this.Mission    = mission;
    }

    /// <summary>
    /// 選択されているか
    /// </summary>
    /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
    public bool IsSelected { get; set; }

    /// <summary>
    /// 注目されているか
    /// </summary>
    /// <value><c>true</c> if this instance is pickuped; otherwise, <c>false</c>.</value>
    public bool IsPickuped { get; set; }
	
    public NetworkModel.UserMission Mission { get; set; }

    /// <summary>
    /// 詳細表示
    /// </summary>
    public void ShowDetailPopup()
    {
        // 詳細ボタンクリック時はポップアップを出す
        BasePopUp<MissionDetailPopup>.CreateInstance((popup) =>
            {
                // The popup's MissionDetail child is filled before Show, so it never appears
                // empty.
                var commonUIPopup = popup.GetComponentInChildren<MissionDetail>();
                commonUIPopup.SetData(this.Mission);
                popup.Show();
            }, PopUpAlphaType.Light);
    }
}
