/*
 * Shows one rival in the attack selection list and, when tapped, asks for confirmation before
 * loading the battle scene against that rival. Awake sets the number display types once and wires
 * up the base references. ChangeData repaints every field each time the node is given data, and it
 * starts an asynchronous leader icon load whose callback sets the texture when it completes. OnTap
 * builds a popup, and its OK button passes the rival's userId to the scene load parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts;

public class AttackSelectNode : ListNodeBase<AttackSelectListData, AttackSelectListManager, AttackSelectScrollList>
{
    [SerializeField]
    private Image frame;

    [SerializeField]
    private Image rankNum;

    [SerializeField]
    private Text userName;

    [SerializeField]
    private Text lv;

    [SerializeField]
    private RawImage icon;

    [SerializeField]
    private Image iconFrame;

    [SerializeField]
    private Sprite[] rivalFrames;

    [SerializeField]
    private Color[] iconFrameColors;

    [SerializeField]
    private Sprite[] rankNums;

    [SerializeField]
    private ImageString rivalAtk;

    [SerializeField]
    private ImageString rivalHp;

    [SerializeField]
    private ImageString rivalWin;

    [SerializeField]
    private ImageString rivalLose;


    /// <summary>
    /// Awake 時コールバック
    /// </summary>
    void Awake()
    {
        rivalAtk.Initialize(ImageString.Type.LiveStageUnit);
        rivalHp.Initialize(ImageString.Type.LiveStageUnit);
        rivalWin.Initialize(ImageString.Type.LiveStageGauge);
        rivalLose.Initialize(ImageString.Type.LiveStageGauge);

        // 選択可能なものとして初期化
        this.IsSelectable = true;
        // This Awake hides the base one, so the explicit call is what fills listManager and
        // scrollList from the parent objects.
        base.Awake();
    }

    /// <summary>
    /// リストの各データを割り当てるときに呼ばれる
    /// </summary>
    /// <param name="Id"></param>
    /// <param name="data"></param>
    public override void ChangeData(int dataId, IListData iData)
    {
        // 各データを割り当てる処理を記述
        this.Data = (AttackSelectListData)iData;
        var item = Data.Data;
        // The index rules differ: rivalFrames uses team - 1, iconFrameColors uses team directly
        // and rankNums uses teamRanking. So team 2 picks rivalFrames[1] but iconFrameColors[2].
        this.frame.sprite = this.rivalFrames[item.team - 1];
        this.rankNum.sprite = this.rankNums[item.teamRanking];
        this.iconFrame.color = this.iconFrameColors[item.team];
        this.userName.text = item.userName;
        this.lv.text = "Lv." + item.level;

        // 各ステータス
        this.rivalAtk.SetText(item.unitAtk);
        this.rivalHp.SetText(item.unitHp);
        this.rivalWin.SetText(Data.WinNum);
        this.rivalLose.SetText(Data.LoseNum);

        // アイコン作成
        ResourceManager.Instance.LoadTexture(
            CardMaster.GetCardFaceFileName(item.leaderFaceId),
            (Texture2D t) => { this.icon.texture = t; },
            1.0f);

        // ベースクラスを呼び出し(全ListNode共通の初期化処理)
        base.ChangeData(dataId, iData);
    }

    /// <summary>
    /// リストの項目がタップされた時に呼ばれる
    /// </summary>
    public void OnTap()
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle();
            string type = null;
            // The message combines the type name, looked up with team as the CardTypeMaster key,
            // and the rival's userName.
            type = CardTypeMaster.GetByPK(this.Data.Data.team).TypeName;
            popup.AddTopInformation(
                MessageManager.GetMessage(
                    MessageID.PerforMatchEnemySelectConfirm,
                    type,
                    this.Data.Data.userName),
                24);
            popup.AddButton(
                MessageID.ButtonLabelOK,
                () => {
                    // Only the rival's userId goes to the battle scene, carried in the load
                    // parameters object.
                    var parametr = new PerforMatchPreBattleLoadParameters(this.Data.Data.userId);
                    SceneManager.Instance.LoadScene(Scene.PerforMatchBattle, parametr);
                },
                MessageID.ButtonLabelCancel);
        }, PopUpAlphaType.Light);
    }
}
