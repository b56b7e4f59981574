using UnityEngine;
using UnityEngine.UI;

using Donuts;

// Token: 0x020004F3 RID: 1267
public class CpConsumeSelect : MonoBehaviour
{
	/// <summary>
	/// Height the panel shrinks to when there is at most one rate, so no rate toggles are shown.
	/// </summary>
	private const float SingleHeight = 410f;

	public CpConsumeSelect.Type ConsumeType { get; private set; }

	// Token: 0x06001B94 RID: 7060 RVA: 0x000E7170 File Offset: 0x000E5770
	public void SetType(CpConsumeSelect.Type type, string itemName, long[] rates)
	{
		ConsumeType = type;
		// The enum value offsets each message ID and the icon name, so CP (0) and Point (1) each
		// pick adjacent entries, e.g. Point uses messages 206, 208 and 210. New enum members need
		// matching IDs in each block.
		int num = (int)type;
		string message = MessageManager.GetMessage((MessageID)(205 + num));
		rateSuffix = MessageManager.GetMessage((MessageID)(207 + num));
		attention.text = MessageManager.GetMessage((MessageID)(209 + num), itemName);
		totalPointSuffix.text = message;
		consumePointSuffix.text = message;
		// Both icons share the one loaded texture and take its native size once it arrives
		// asynchronously.
		ResourceManager.Instance.LoadTexture("nnlive_icon_0" + num + ".png", delegate(Texture2D tex)
		{
			totalPointIcon.texture = tex;
			totalPointIcon.SetNativeSize();

			consumePointIcon.texture = tex;
			consumePointIcon.SetNativeSize();
		});
		// A null, empty or single-entry rate list means no choice: the attention text is replaced,
		// the title becomes a confirm label and the panel shrinks. No toggles are built, so
		// selectedRate stays at the 1 set by SetData.
		if (rates == null || rates.Length <= 1)
		{
			attention.text = MessageManager.GetMessage((MessageID)(214 + num), itemName);
			title.text = MessageManager.GetMessage(MessageID.ButtonLabelConfirm);
			GetComponent<RectTransform>().SetSizeDeltaY(SingleHeight);
			return;
		}
		addChoices(rates);
	}

	// Token: 0x06001B95 RID: 7061 RVA: 0x000E6ACC File Offset: 0x000E4ECC
	public void SetData(long consumeNum, long currentPoint, System.Action<int> callback)
	{
		this.consumeNum = consumeNum;

		// The default multiplier is 1 until a toggle reports on. SetData must run before toggles
		// fire, because it also sets consumeNum, which the toggles multiply.
		selectedRate = 1;
		UpdatePoint(currentPoint);
		consumePoint.text = consumeNum.ToString();

		okButton.AddTapSE();
		// Listeners are added, not replaced, so calling SetData twice would invoke the callback
		// twice per tap.
		okButton.onClick.AddListener(()=>
		{
			callback(selectedRate);
		});

		cancelButton.AddCancelSE();
		cancelButton.onClick.AddListener(GetComponentInParent<CpConsumeSelectPopup>().Hide);

		closeButon.AddCancelSE();
		closeButon.onClick.AddListener(GetComponentInParent<CpConsumeSelectPopup>().Hide);
	}

	// Token: 0x06001B98 RID: 7064 RVA: 0x000E6BE0 File Offset: 0x000E4FE0
	public void UpdatePoint(long currentPoint)
	{
		totalPoint.text = currentPoint.ToString();
	}

	// Token: 0x06001B99 RID: 7065 RVA: 0x000E71F8 File Offset: 0x000E55F8
	private void addChoices(long[] rates)
	{
		// Each rate gets a copy of the template toggle. Only the first copy starts on, because the
		// group has none on yet. Its listener may fire before the group is parented, so the
		// initial total already reflects that rate.
		for (int i = 0; i < rates.Length; i++)
		{
			long rate = rates[i];
			Toggle toggle = Object.Instantiate(toggleBase);
			toggle.gameObject.SetActive(true);
			toggle.GetComponentInChildren<Text>().text = rate.ToString() + rateSuffix;

			// Set before the listener is attached, so the first toggle does not run its handler or
			// play the tap sound at creation.
			toggle.isOn = !toggleGroup.AnyTogglesOn();
			toggle.onValueChanged.AddListener(delegate(bool isOn)
			{
				if (!isOn)
				{
					return;
				}
				selectedRate = (int)rate;
				// The shown cost is the base amount times the rate, e.g. 30 × 3 = 90.
				consumePoint.text = (consumeNum * rate).ToString();

				SoundManager.Instance.PlaySE(SE.ButtonTap);
			});

			toggle.transform.SetParent(toggleGroup.transform);
		}
	}

	// Token: 0x04001F9B RID: 8091
	[SerializeField]
	private Text title;

	// Token: 0x04001F9C RID: 8092
	[SerializeField]
	private RawImage totalPointIcon;

	// Token: 0x04001F9D RID: 8093
	[SerializeField]
	private Text totalPoint;

	// Token: 0x04001F9E RID: 8094
	[SerializeField]
	private Text totalPointSuffix;

	// Token: 0x04001F9F RID: 8095
	[SerializeField]
	private RawImage consumePointIcon;

	// Token: 0x04001FA0 RID: 8096
	[SerializeField]
	private Text consumePoint;

	// Token: 0x04001FA1 RID: 8097
	[SerializeField]
	private Text consumePointSuffix;

	// Token: 0x04001FA2 RID: 8098
	[SerializeField]
	private ToggleGroup toggleGroup;

	// Token: 0x04001FA3 RID: 8099
	[SerializeField]
	private Toggle toggleBase;

	// Token: 0x04001FA4 RID: 8100
	[SerializeField]
	private Text attention;

	// Token: 0x04001FA5 RID: 8101
	[SerializeField]
	private Button okButton;

	// Token: 0x04001FA6 RID: 8102
	[SerializeField]
	private Button cancelButton;

	// Token: 0x04001FA7 RID: 8103
	[SerializeField]
	private Button closeButon;

	// Token: 0x04001FAA RID: 8106
	private long consumeNum;

	// Token: 0x04001FAC RID: 8108
	private int selectedRate;

	// Token: 0x04001FB0 RID: 8112
	private string rateSuffix;

	// Token: 0x020004F4 RID: 1268
	public enum Type
	{
		// Token: 0x04001FB2 RID: 8114
		CP,
		// Token: 0x04001FB3 RID: 8115
		Point
	}
}
