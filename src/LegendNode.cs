/*
 * Fills one legend list row from its LegendListData. The row is marked selectable and the voice
 * icon is shown only when voice data exists and is downloaded. It requests the boss face texture,
 * then writes name, level, wins, required wins, party type name and next reward into the labels
 * before calling the base ChangeData.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class LegendNode : ListNodeBase<LegendListData, LegendListManager, LegendScrollList>
{
    [SerializeField]
    private RawImage icon = null;
    [SerializeField]
    private GameObject hasVoiceIcon = null;
    [SerializeField]
    private Text charaName = null;
    [SerializeField]
    private Text level = null;
    [SerializeField]
    private Text winCount = null;
    [SerializeField]
    private Text needWinCount = null;
    [SerializeField]
    private Text type = null;
    [SerializeField]
    private Text reward = null;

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
        this.Data           = (LegendListData)iData;

        this.IsSelectable   = true;

        // The null check comes first so IsDownloaded is never called on a missing voice master.
        this.hasVoiceIcon.SetActive(this.Data.VoiceMaster != null && this.Data.VoiceMaster.IsDownloaded());

        var legend = this.Data.Data;

        var face = CardMaster.GetCardFaceFileName(legend.bossId);
        // The icon changes only when the load callback runs, so until then it keeps whatever
        // texture it had.
        SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(face, (tex) => this.icon.texture = tex, 1f);

        this.charaName.text     = legend.Master.LegendName;
        this.level.text         = legend.level.ToString();
        this.winCount.text      = legend.win.ToString();
        this.needWinCount.text  = legend.needWins.ToString();
        this.type.text          = CardTypeMaster.GetByPK(legend.partyType).TypeName;
        // A row with no next reward gets an empty label.
        this.reward.text        = legend.nextReward ?? string.Empty;

        base.ChangeData(dataId, iData);
    }
}
