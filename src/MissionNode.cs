/*
 * Shows one mission row and handles its taps. ChangeData shows the detail button, the receive
 * button or the achieved marker, depending on the mission's state. The row, detail and receive
 * buttons all share one handler, which re-checks the state at tap time. If the mission is achieved
 * and unclaimed, the handler asks the MissionManager above this node in the hierarchy to claim the
 * reward. If it is unachieved, the handler opens the detail popup.
 */
using System.Collections.Generic;
using Donuts;
using Donuts.Bgm;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MissionNode : ListNodeBase<MissionListData, MissionListManager, MissionScrollList>
{
    #region インスペクタのフィールド

    /// <summary>
    /// ミッション詳細
    /// </summary>
    [SerializeField]
    private MissionDetailCommonUI commonUISetter = null;

    /// <summary>
    /// 行全体のボタン
    /// </summary>
    [SerializeField]
    private Button nodeButton = null;
    
    /// <summary>
    /// 報酬受領ボタン
    /// </summary>
    [SerializeField]
    private Button receiveButton = null;
    
    /// <summary>
    /// 詳細ボタン
    /// </summary>
    [SerializeField]
    private Button detailButton = null;

    /// <summary>
    /// 達成済みの表示
    /// </summary>
    [SerializeField]
    private GameObject achievedButton = null;

    #endregion

    #region Unity Event Functions

    /// <summary>
    /// 起動時の処理
    /// </summary>
    private void Start()
    {
        ButtonExtension.AddTapSE(this.nodeButton);
        // The buttons differ only in visibility: the action a tap takes comes from the mission's
        // state, not from which button was pressed.
        this.nodeButton.onClick.AddListener(this.onClickNodeButton);

        ButtonExtension.AddTapSE(this.detailButton);
        this.detailButton.onClick.AddListener(this.onClickNodeButton);

        ButtonExtension.AddTapSE(this.receiveButton);
        this.receiveButton.onClick.AddListener(this.onClickNodeButton);
    }

    #endregion

    #region 公開メソッド

    /// <summary>
    /// 与えられるデータが更新された場合
    /// </summary>
    /// <param name='dataId'>
    /// Data identifier.
    /// </param>
    /// <param name='iData'>
    /// I data.
    /// </param>
    public override void ChangeData(int dataId, IListData iData)
    {
        this.Data = (MissionListData)iData;

        var mission = this.Data.Mission;

        this.commonUISetter.SetData(mission);
        // States: unachieved shows only the detail button; achieved but unclaimed (achieved=true,
        // rewardReceived=false) shows only the receive button; claimed shows only the achieved
        // marker.
        this.detailButton.gameObject.SetActive(!mission.achieved);
        this.receiveButton.gameObject.SetActive(mission.achieved && !mission.rewardReceived);
        this.achievedButton.SetActive(mission.rewardReceived);

        base.ChangeData(dataId, iData);
    }

    #endregion
    
    #region privateメソッド

    /// <summary>
    /// ノード本体のボタンタップ時の処理を行う
    /// </summary>
    private void onClickNodeButton()
    {
        // 報酬受領済みのものは何もしない
        if (this.Data.Mission.rewardReceived)
        {
            return;
        }

        // 達成済みの場合は報酬受け取り
        // 未達成なら詳細表示
        if (this.Data.Mission.achieved)
        {
            // The node must sit under a MissionManager in the scene hierarchy for the claim to go
            // through.
            var parent = this.GetComponentInParent<MissionManager>();

            // The claim call takes a list, so this single mission is sent as a one-element list.
            var ids = new List<long>
                {
                    this.Data.Mission.userMissionId
                };

            parent.GetMissionReward(ids);
        }
        else
        {
            this.Data.ShowDetailPopup();
        }
    }

    #endregion
}
