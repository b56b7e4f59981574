/*
 * A button whose label text comes from a message ID; the three cancel-like IDs switch its tap
 * sound to the cancel effect, and a child RawImage, if present, is shown only for the coin-buy ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CanvasButton : UnitButton
{
	[SerializeField]
	private Text label;

	private readonly MessageID[] cancelSETypes = new MessageID[]
	{
		MessageID.ButtonLabelNo,
		MessageID.ButtonLabelBack,
		MessageID.ButtonLabelCancel,
	};

	public void SetType(MessageID buttonType)
	{
		SetLabel(MessageManager.GetMessage(buttonType));

		// キャンセル系に該当する場合はSE変更
		if (cancelSETypes.Contains(buttonType))
		{
			tapSe = SE.ButtonCancel;
		}

		var rawImage = GetComponentInChildren<RawImage>();

		if (rawImage != null) {
			// エビを食べようボタンにだけ背景が表示される
			rawImage.enabled = buttonType == MessageID.ButtonLabelSeventhCoinBuy;
		}
	}

	public void SetLabel(string labelString)
	{
		label.text = labelString;
	}
}
