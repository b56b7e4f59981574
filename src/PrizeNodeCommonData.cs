/*
 * Fills one prize entry in the prize shop. SetPossessionsPanel chooses the holdings panel for the
 * reward type and shows either the EXP still needed for the next level or a before/after count. It
 * then waits one frame and calls UpdateData to set the name and icon. The prize data is kept in a
 * field that GetNextLevelText reads, so that method needs one of the two setters to have run
 * first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PrizeNodeCommonData : MonoBehaviour
{
    //賞品画像情報
    [SerializeField, Header("賞品画像")]
    private RewardIcon iconData = null;

    //各情報
    [SerializeField] private Text name = null;
    [SerializeField] private Text selectNumText = null;
    [SerializeField] private GameObject[] possessionsPanels = null;
    [SerializeField] private Text nextLvText = null;
    private PrizeShopListData data = null;
    public Text SelectNumText { get { return selectNumText; } }

    public GameObject PossessionsPanel{ get; private set; }

	public RawImage PrizeImage { get { return iconData.IconImage; } }

    /// <summary>
    /// 所持数パネルのセット
    /// </summary>
    /// <param name="data">データ</param>
    /// <param name="selectedNum">選択数量</param>
    public IEnumerator SetPossessionsPanel(PrizeShopListData data, long selectedNum, Action onFinish)
    {
        this.data = data;
        RewardType type = data.RewardData.Type;
        // The panel is chosen by the numeric value of RewardType, so the array must cover every
        // type used. A null entry skips the holdings display.
        PossessionsPanel = possessionsPanels[(int)type];
        if (PossessionsPanel != null)
        {
            PossessionsPanel.SetActive(true);
            long beforePossessionsNum = data.RewardData.GetCurrentNum();
            if (type == RewardType.Exp)
            {
                nextLvText.text = GetNextLevelText(selectedNum);

            }
            else
            {

                var beforeAfterPart = PossessionsPanel.GetComponent<PopupPartBeforeAfter>();
                // Example: 5 held, 3 selected and a PrizeNum of 10 gives 5 + 3 × 10 = 35.
                long afterNum = beforePossessionsNum + selectedNum * data.Master.PrizeNum;
                beforeAfterPart.SetData(PopupPartBeforeAfter.Type.Num, beforePossessionsNum, afterNum, string.Empty, null);
            }
        }
		// One frame passes before the name and icon are set. onFinish is handed to the icon's
		// SetData as its callback.
		yield return null;

        UpdateData(data, onFinish);
    }

    /// <summary>
    /// データの更新
    /// </summary>
    /// <param name="data"></param>
    public void UpdateData(PrizeShopListData data, Action callback = null)
    {
        this.data = data;
        name.text = data.Master.PrizeName.ToNonBreakingSpace();
        
        iconData.SetData(data.RewardData,callback);
    }

    /// <summary>
    /// 次レベルまで必要なEXPテキストを取得
    /// </summary>
    public string GetNextLevelText(long selectedNum)
    {
        // Example: 1500 EXP to the next level, PrizeNum 100 and 3 selected leaves 1200, shown as
        // "1,200". A result of zero or less shows "-".
        long nextLvExp = Donuts.Common.SingletonBase<Player>.Instance.UserStatus.nextLvExp - data.Master.PrizeNum * selectedNum;
        return nextLvExp <= 0 ? "-" : nextLvExp.ToString("#,0");
    }
}
