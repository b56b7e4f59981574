/*
 * Shows how many idols are selected and the resulting total against capacity. For example, 5
 * selected with 98 held and a maximum of 100 shows "103/100", with the total passed through ToRed
 * regardless of whether it exceeds the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class PopupBelongingIdolOver : MonoBehaviour
{
	public void SetData(string label, long selectNum, long cardNum, long maxCardNum)
	{
		this.belongingLabel.text = label;
		this.selectedIdolNumText.text = selectNum.ToString();
		this.belongingText.text = (selectNum + cardNum).ToString().ToRed() + "/" + maxCardNum;
	}

	[SerializeField]
	private Text selectedIdolNumText;

	[SerializeField]
	private Text belongingLabel;

	[SerializeField]
	private Text belongingText;
}
