/*
 * Drives a panel that confirms spending one of two point kinds, with an optional row of multiplier
 * toggles. SetType chooses the texts and icon by adding the Type ordinal to base message IDs and
 * to the icon name. With fewer than two rates it shrinks to a single-choice layout; otherwise it
 * builds one toggle per rate. SetData stores the base cost, shows the current total and wires the
 * buttons. Toggles and the OK button share selectedRate: a toggle tap updates it and the shown
 * cost, and OK hands it to the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class CpConsumeSelect : MonoBehaviour
{
	private const float SingleHeight = 410f;

	public CpConsumeSelect.Type ConsumeType { get; private set; }

	public void SetType(CpConsumeSelect.Type type, string itemName, long[] rates)
	{
		ConsumeType = type;
		int num = (int)type;
		// Adding the ordinal picks the entry for this type: CP adds 0 and Point adds 1. Each of
		// these ID groups must therefore list its entries in Type order.
		string message = MessageManager.GetMessage((MessageID)((int)MessageID.NextNumberPointSuffixCP + num));
		// This is stored rather than shown because addChoices appends it to every toggle label, so
		// it must be set before addChoices runs.
		rateSuffix = MessageManager.GetMessage((MessageID)((int)MessageID.NextNumberRateSuffixCP + num));
		attention.text = MessageManager.GetMessage((MessageID)((int)MessageID.NextNumberConsumeAttentionCP + num), itemName);
		totalPointSuffix.text = message;
		consumePointSuffix.text = message;
		// The icon name comes from the ordinal, so Point (1) loads "nnlive_icon_01.png". The
		// texture arrives in a callback and is used for both icons.
		ResourceManager.Instance.LoadTexture("nnlive_icon_0" + num + ".png", delegate(Texture2D tex)
		{
			totalPointIcon.texture = tex;
			totalPointIcon.SetNativeSize();

			consumePointIcon.texture = tex;
			consumePointIcon.SetNativeSize();
		});
		// A null array or a single rate shows no toggles. The single-choice attention text
		// replaces the one set above, and the return skips addChoices.
		if (rates == null || rates.Length <= 1)
		{
			attention.text = MessageManager.GetMessage((MessageID)((int)MessageID.NextNumberConsumeSingleAttentionCP + num), itemName);
			title.text = MessageManager.GetMessage(MessageID.ButtonLabelConfirm);
			GetComponent<RectTransform>().SetSizeDeltaY(SingleHeight);
			return;
		}
		addChoices(rates);
	}

	public void SetData(long consumeNum, long currentPoint, System.Action<int> callback)
	{
		this.consumeNum = consumeNum;

		// Until a toggle reports being switched on, OK passes a rate of 1.
		selectedRate = 1;
		UpdatePoint(currentPoint);
		consumePoint.text = consumeNum.ToString();

		okButton.AddTapSE();
		// OK only reports the chosen multiplier to the callback, not the cost, and does not hide
		// the popup itself.
		okButton.onClick.AddListener(()=>
		{
			callback(selectedRate);
		});

		cancelButton.AddCancelSE();
		cancelButton.onClick.AddListener(GetComponentInParent<CpConsumeSelectPopup>().Hide);

		closeButon.AddCancelSE();
		closeButon.onClick.AddListener(GetComponentInParent<CpConsumeSelectPopup>().Hide);
	}

	public void UpdatePoint(long currentPoint)
	{
		totalPoint.text = currentPoint.ToString();
	}

	private void addChoices(long[] rates)
	{
		for (int i = 0; i < rates.Length; i++)
		{
			long rate = rates[i];
			Toggle toggle = Object.Instantiate(toggleBase);
			toggle.gameObject.SetActive(true);
			toggle.GetComponentInChildren<Text>().text = rate.ToString() + rateSuffix;

			toggle.isOn = !toggleGroup.AnyTogglesOn();
			toggle.onValueChanged.AddListener(delegate(bool isOn)
			{
				// Switching toggles also raises an off event on the one being left; those events
				// are ignored.
				if (!isOn)
				{
					return;
				}
				selectedRate = (int)rate;
				// The shown cost is the base cost times the rate, e.g. consumeNum 30 with rate 3
				// shows "90".
				consumePoint.text = (consumeNum * rate).ToString();

				SoundManager.Instance.PlaySE(SE.ButtonTap);
			});

			toggle.transform.SetParent(toggleGroup.transform);
		}
	}

	[SerializeField]
	private Text title;

	[SerializeField]
	private RawImage totalPointIcon;

	[SerializeField]
	private Text totalPoint;

	[SerializeField]
	private Text totalPointSuffix;

	[SerializeField]
	private RawImage consumePointIcon;

	[SerializeField]
	private Text consumePoint;

	[SerializeField]
	private Text consumePointSuffix;

	[SerializeField]
	private ToggleGroup toggleGroup;

	[SerializeField]
	private Toggle toggleBase;

	[SerializeField]
	private Text attention;

	[SerializeField]
	private Button okButton;

	[SerializeField]
	private Button cancelButton;

	[SerializeField]
	private Button closeButon;

	/// <summary>
	/// The base cost at rate 1, read by the toggle listeners at tap time.
	/// </summary>
	private long consumeNum;

	private int selectedRate;

	private string rateSuffix;

	/// <summary>
	/// The ordinals act as offsets into message IDs and icon file names, so reordering the members
	/// changes which texts and icons load.
	/// </summary>
	public enum Type
	{
		CP,
		Point
	}
}
