/*
 * Summarises a lesson or sale in up to three lines. These are an optional selection text, the gold
 * gained and the seventh points gained, each gain with a before and after row. A line that does
 * not apply is hidden, and the panel's height shrinks by LineComponentSize for each hidden line.
 * With all three hidden the panel is 120 shorter.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupPartLessonOrSell : MonoBehaviour
{
	private const float LineComponentSize = 40;

	[SerializeField]
	private RectTransform rectTransform;
	[SerializeField]
	private GameObject selectTextParent;
	[SerializeField] 
	private Text selectText;
	[SerializeField]
	private GameObject totalGoldParent;
	[SerializeField]
	private GameObject totalPointParent;
	[SerializeField] 
	private Text totalGoldText;
	[SerializeField] 
	private Text totalPointText;
	[SerializeField] 
	private PopupPartBeforeAfter goldPart;
	[SerializeField] 
	private PopupPartBeforeAfter pointPart;
	[SerializeField] 
	private Sprite goldIcon;
	[SerializeField] 
	private Sprite seventhPointIcon;

	/// <summary>
	/// 表示するハズのTextが空文字列だったら表示しない。
	/// getPointやgetGoldが0だったら、その行も表示しない。
	/// </summary>
	/// <param name="selectNum">練習するカード指定文章</param>
	/// <param name="achieveGold">獲得するゴールド</param>
	/// <param name="achievePoint">獲得する好感度</param>
	public void SetData(string selectNum, int achieveGold, int achievePoint)
	{
		// Only zero hides a line; negative amounts are still shown.
		var getGold = achieveGold != 0;
		var getPoint = achievePoint != 0;

		// Only an exact empty string hides the line; any other value, null included, is assigned
		// as the text.
		if (selectNum == string.Empty)
		{
			this.selectTextParent.gameObject.SetActive(false);
			this.rectTransform.AddSizeDeltaY(-LineComponentSize);
		}
		else
		{
			this.selectText.text = selectNum;
		}
		
		if (getGold)
		{
			this.totalGoldText.text = achieveGold.ToString("#,0");

			var currentGold = (int)Player.Instance.UserStatus.money;
			// The after gold is capped at the server's MaxGold; money 990, gain 50 and a cap of
			// 1000 show 990 → 1,000.
			this.goldPart.SetData(PopupPartBeforeAfter.Type.GoldOrPointIcon, currentGold, Mathf.Min(currentGold + achieveGold, ServerConstKey.MaxGold.GetValue()), string.Empty, this.goldIcon);
		}
		else
		{
			// 利益出なかったよ。
			this.totalGoldParent.SetActive(false);
			this.goldPart.gameObject.SetActive(false);
			this.rectTransform.AddSizeDeltaY(-LineComponentSize);
		}

		if (getPoint)
		{
			this.totalPointText.text = achievePoint.ToString("#,0");

			var currentSeventhPoint = (int)Player.Instance.UserStatus.seventhPoint;
			// Unlike gold, the after point total has no cap.
			this.pointPart.SetData(PopupPartBeforeAfter.Type.GoldOrPointIcon, currentSeventhPoint, currentSeventhPoint + achievePoint, string.Empty, this.seventhPointIcon);
		}
		else
		{
			// 利益もなかったし。
			this.totalPointParent.SetActive(false);
			this.pointPart.gameObject.SetActive(false);
			this.rectTransform.AddSizeDeltaY(-LineComponentSize);
		}
    }
}
