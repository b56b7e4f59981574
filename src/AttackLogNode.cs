/*
 * Fills one attack log row from its list data. It shows the card icon from the master row, team
 * and rival sprites, attack and team points, the name and the level. It then calls the base, which
 * repaints the background.
 */
using UnityEngine;
using UnityEngine.UI;
using GlobalDefine;

public class AttackLogNode : ListNodeBase<AttackLogListData, AttackLogListManager, AttackLogScrollList>
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private CardIcon icon;

    [SerializeField]
    private Image playerType;

    [SerializeField]
    private Image rivalType;

    [SerializeField]
    private Text name;

    [SerializeField]
    private Text level;

    [SerializeField]
    private ImageString attackPoint;

    [SerializeField]
    private ImageString teamPoint;

    [SerializeField]
    private Sprite[] teamType;

    void Start()
    {
        this.IsSelectable = true;
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        this.Data = (AttackLogListData)iData;
        this.IsSelectable = Data.IsSelected;
        var item = this.Data.Data;
        this.icon.SetData(this.Data.Master);
        // team and rivalTeam are used as 1-based indexes, so team 1 picks teamType[0]; a value of
        // 0 or above the array length throws.
        this.playerType.sprite = this.teamType[item.team - 1];
        this.rivalType.sprite = this.teamType[item.rivalTeam - 1];
        this.attackPoint.SetText(item.attackPoint);
        this.teamPoint.SetText(item.getTeamPoint);
        this.name.text = item.userName;
        this.level.text = "Lv." + item.level.ToString();

        // ベースクラスを呼び出し(全ListNode共通の初期化処理)
        base.ChangeData(dataId, iData);
    }
}
