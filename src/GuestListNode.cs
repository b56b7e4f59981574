/*
 * Draws one guest row from a GuestListData record and sends taps to the scene's
 * GuestSelectManager. ChangeData fills in the name, unit, padded level, friend-point badge, leader
 * icons and friend flag. The button and a pointer click both lead into OnPointerClick, and a long
 * tap opens the leaders' skill popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ゲストリストのノード
/// </summary>
public class GuestListNode : ListNodeBase<GuestListData, GuestListManager, GuestScrollList>
{
    [SerializeField]
    LiveStageIcon[] icons;

    [SerializeField]
    Text friendName;
    [SerializeField]
    Text unitName;
    [SerializeField]
    Text level;

    [SerializeField]
    Image      friendIcon;
    [SerializeField]
    Image     friendPoint;

    [SerializeField]
    Button     button;
    [SerializeField]
    Sprite friendPointSprite10;
    [SerializeField]
    Sprite friendPointSprite20;

    void Awake()
    {
        base.Awake();

        // The listener calls OnPointerClick with no event data, so a button tap and a node click
        // share one decide path.
        button.onClick.AddListener(() =>
        {
            OnPointerClick(null);
        });
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<GuestSelectManager>().OnDecide(this);
        SoundManager.Instance.PlaySE(SE.ButtonTap);
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        Data = (GuestListData)iData;
        DataId = dataId;
            
        var data = Data.Data;
        friendName.text = data.userName;
        unitName.text = data.unitName;
        // PadLeft(3) right-aligns the level in three characters, e.g. level 7 becomes "Lv.  7".
        level.text = "Lv." + data.level.ToString().PadLeft(3);

        if(data.friendPoint != 0)
        {
            // Any nonzero friend point other than exactly 10 shows the 20-point sprite.
            friendPoint.sprite = data.friendPoint == 10 ? friendPointSprite10 : friendPointSprite20;
            friendPoint.enabled = true;
        }
        else friendPoint.enabled = false;

        //icons
        for(int i=0; i<icons.Length; i++)
        {
            // Icon slot i takes leader master i, so Masters needs at least as many entries as
            // there are icons.
            icons[i].SetData(Data.Masters[i], Data.ChartType);
        }

        //flags
        friendIcon.enabled = data.IsFriend;
    }

    //-----------------------------------------------
    // 長押しでリーダーのスキル詳細を表示
    public void OnLongTap()
    {
        LiveSkillPopup.CreateInstance(Data.Data.groupLeaderList, Data.ChartType);
    }

}
