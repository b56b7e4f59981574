using UnityEngine;
using UnityEngine.UI;

using Donuts;

// Token: 0x020004C5 RID: 1221
public class PopupBelongingIdolOver : MonoBehaviour
{
	// Token: 0x060019B2 RID: 6578 RVA: 0x000E0FC0 File Offset: 0x000DF3C0
	public void SetData(string label, long selectNum, long cardNum, long maxCardNum)
	{
		this.belongingLabel.text = label;
		this.selectedIdolNumText.text = selectNum.ToString();
		// The total after selection is always red, followed by the cap, e.g. 3 selected plus 98
		// owned shows "101/100".
		this.belongingText.text = (selectNum + cardNum).ToString().ToRed() + "/" + maxCardNum;
	}

	// Token: 0x04001BF2 RID: 7154
	[SerializeField]
	private Text selectedIdolNumText;

	// Token: 0x04001BF3 RID: 7155
	[SerializeField]
	private Text belongingLabel;

	// Token: 0x04001BF4 RID: 7156
	[SerializeField]
	private Text belongingText;
}
