/*
 * Lays out one row of label, optional icon, before value, arrow and after value from left to
 * right. getConfig maps each Type to a label format, a label offset and a width for the before and
 * after frames. SetData places each element by adding an offset to a running x, so the order of
 * setPosition calls defines the layout. The numeric overloads add thousands separators and turn a
 * negative after value red. UpdateData only replaces the texts, and only after SetData has found
 * the Text children.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPartBeforeAfter : MonoBehaviour
{
	public enum Type
	{
		Coin,
		Ticket,
		EventTicket,
		FriendPoint,
		Gold,
		Num,
		SP,
		CP,
		PMEnergy,
		EpKey,
		PaidCoin,
		Medal,
		PlatinumMedal,
		Icon,
		GoldOrPointIcon,
		EventPoint,
	}
	/// <summary>
	/// Label is a format string, LabelPos the label's x offset, and FrameSize both the width of the
	/// before and after frames and part of their offset.
	/// </summary>
	private struct Config
	{
		public string Label;
		public float LabelPos;
		public float FrameSize;
		public Config(string label, float labelPos, float frameSize)
		{
			this.Label = label;
			this.LabelPos = labelPos;
			this.FrameSize = frameSize;
		}
	}
	private const int Margin = 3;
	[SerializeField]
	private Text label;
	[SerializeField]
	private RectTransform icon;
	[SerializeField]
	private RectTransform before;
	[SerializeField]
	private RectTransform arrow;
	[SerializeField]
	private RectTransform after;
	[SerializeField]
	private Image iconImage;
	/// <summary>
	/// Running x position; every setPosition call on this instance adds to it, and nothing shown
	/// resets it.
	/// </summary>
	private float x;
	private Text beforeText;
	private Text afterText;
	private PopupPartBeforeAfter.Config getConfig(PopupPartBeforeAfter.Type type)
	{
		switch (type)
		{
		case PopupPartBeforeAfter.Type.Coin:
			return new PopupPartBeforeAfter.Config("คอยน์", -181f, 176f);
		case PopupPartBeforeAfter.Type.Ticket:
			return new PopupPartBeforeAfter.Config("ตั๋ว", -33f, 90f);
		case PopupPartBeforeAfter.Type.EventTicket:
			// The {0} placeholder is filled with itemName by string.Format in SetData.
			return new PopupPartBeforeAfter.Config("ตั๋วพิเศษ {0}", 72f, 69f);
		case PopupPartBeforeAfter.Type.FriendPoint:
			return new PopupPartBeforeAfter.Config("เฟรนด์P", -93f, 160f);
		case PopupPartBeforeAfter.Type.Gold:
			return new PopupPartBeforeAfter.Config("G", -161f, 180f);
		case PopupPartBeforeAfter.Type.Num:
			return new PopupPartBeforeAfter.Config("มีอยู่", -161f, 180f);
		case PopupPartBeforeAfter.Type.SP:
			return new PopupPartBeforeAfter.Config("SP", -117f, 123f);
		case PopupPartBeforeAfter.Type.CP:
			return new PopupPartBeforeAfter.Config("CP", -117f, 123f);
		case PopupPartBeforeAfter.Type.PMEnergy:
			return new PopupPartBeforeAfter.Config("P-ENERGY", -150f, 123f);
		case PopupPartBeforeAfter.Type.EpKey:
			return new PopupPartBeforeAfter.Config("Episode Key", -33f, 90f);
		case PopupPartBeforeAfter.Type.PaidCoin:
			return new PopupPartBeforeAfter.Config("คอยน์ซื้อ", -181f, 176f);
		case PopupPartBeforeAfter.Type.Medal:
			return new PopupPartBeforeAfter.Config("เหรียญบรอนซ์", -33f, 90f);
		case PopupPartBeforeAfter.Type.PlatinumMedal:
			return new PopupPartBeforeAfter.Config("เหรียญแพลทตินั่ม", -33f, 90f);
		case PopupPartBeforeAfter.Type.Icon:
			return new PopupPartBeforeAfter.Config(string.Empty, -206f, 180f);
		case PopupPartBeforeAfter.Type.GoldOrPointIcon:
			return new PopupPartBeforeAfter.Config("มี", -168f, 176f);
		case PopupPartBeforeAfter.Type.EventPoint:
			return new PopupPartBeforeAfter.Config(string.Empty, -206f, 180f);
		}
		// Any type not listed gets a default Config with a null label and zero offsets.
		return default(PopupPartBeforeAfter.Config);
	}
	public void SetData(PopupPartBeforeAfter.Type type, long beforeNum, long afterNum, string itemName = "", Sprite iconSprite = null)
	{
		// The format "#,0" gives 1234567 as 1,234,567 with the current culture's separator; a
		// negative after value such as -5 is marked red.
		string text = afterNum.ToString("#,0");
		this.SetData(type, beforeNum.ToString("#,0"), (afterNum >= 0L) ? text : text.ToRed(), itemName, iconSprite, 20);
	}
	public void SetData(PopupPartBeforeAfter.Type type, string beforeStr, string afterStr, string itemName = "", Sprite iconSprite = null, int fontsize = 20)
	{
		PopupPartBeforeAfter.Config config = this.getConfig(type);
		this.label.text = string.Format(config.Label, itemName);
		this.setPosition(this.label.GetComponent<RectTransform>(), config.LabelPos);
		// Coin and PaidCoin show the icon even without a sprite, keeping whatever sprite the image
		// already has; other types show it only when a sprite is passed.
		if (type == PopupPartBeforeAfter.Type.Coin || type == PopupPartBeforeAfter.Type.PaidCoin || (iconSprite != null))
		{
			this.showIcon(iconSprite);
		}
		// For Num with no icon, the label sits at x -161, before at -161 + 3 + 180 = 22, the arrow
		// one arrow width further, and after another 183 beyond that.
		this.setPosition(this.before, 3f + config.FrameSize);
		this.before.SetSizeDeltaX(config.FrameSize);
		// The Text children are cached here; UpdateData does nothing until this has run.
		this.beforeText = this.before.GetComponentInChildren<Text>();
		this.beforeText.fontSize = fontsize;
		this.setPosition(this.arrow, this.arrow.sizeDelta.x);
		this.setPosition(this.after, 3f + config.FrameSize);
		this.after.SetSizeDeltaX(config.FrameSize);
		this.afterText = this.after.GetComponentInChildren<Text>();
		this.afterText.fontSize = fontsize;
		this.UpdateData(beforeStr, afterStr);
	}
	private void showIcon(Sprite iconSprite)
	{
		if (iconSprite != null)
		{
			this.iconImage.sprite = iconSprite;
			// The native size matters because the next step uses the icon's width as its offset.
			this.iconImage.SetNativeSize();
		}
		this.icon.gameObject.SetActive(true);
		this.setPosition(this.icon, this.icon.sizeDelta.x);
	}
	private void setPosition(RectTransform target, float addX)
	{
		this.x += addX;
		target.anchoredPosition = new Vector2(this.x, 0f);
	}
	public void UpdateData(string beforeStr, string afterStr)
	{
		if (this.beforeText != null && this.afterText != null)
		{
			this.beforeText.text = beforeStr;
			this.afterText.text = afterStr;
		}
	}
	public void UpdateData(long beforeNum, long afterNum)
	{
		string text = afterNum.ToString("#,0");
		this.UpdateData(beforeNum.ToString("#,0"), (afterNum >= 0L) ? text : text.ToRed());
	}
}
