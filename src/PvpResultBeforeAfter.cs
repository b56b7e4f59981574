/*
 * Shows a before and an after value and, when they differ, an up or down panel with the absolute
 * difference.
 */
using Donuts.Tutorial;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボルテージとポイントの結果が増加したか減少したかを表現するコンポーネント
/// </summary>
public class PvpResultBeforeAfter : MonoBehaviour {
	[SerializeField]
	private ImageString before;

	[SerializeField]
	private ImageString after;

	[SerializeField]
	private ImageString diff;
	
	[SerializeField]
    private Image diffPanel;

	[SerializeField]
	private Sprite upSprite;

	[SerializeField]
	private Sprite downSprite;

	public void SetData (long beforeNum, long afterNum)
    {
		before.Initialize(ImageString.Type.LiveStageScore30);
		before.SetText(beforeNum);
		after.Initialize(ImageString.Type.LiveStageScoreBlue);
		after.SetText(afterNum);
		// Equal values skip the difference display entirely.
		if (beforeNum == afterNum) return;
        // E.g. 1200 then 1150 gives downSprite and a diff of 50; equality has already returned, so
        // >= here acts as >.
        diffPanel.sprite = beforeNum >= afterNum ? downSprite : upSprite;
        diffPanel.enabled = true;
		diff.Initialize(ImageString.Type.LiveStageUnit);
		diff.SetText(Mathf.Abs(beforeNum - afterNum));
	}
}
