/*
 * Confirms using an item against a CP gauge. It shows the held count before and after (held minus
 * one) and the CP before and after, where after is before plus Effect percent of the maximum,
 * capped at the maximum. If isUsed is false, the texture callback subscribes gaugeParam and sets
 * isInitializedGauge. From then on, Update feeds the player's current CP into gaugeParam each
 * frame, and the subscription redraws the text and bar. SetEventData is a variant for event
 * values: it adds Effect as an absolute amount and draws the gauge only when EffectType is 5.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class PopupItemUseConfirm : MonoBehaviour
{
	/// <summary>
	/// Effect is treated as a percentage of the maximum, hence the division by 100.
	/// </summary>
	private const float Percentage = 100;

	[SerializeField]
	private PopupPartBeforeAfter itemBeforeAfter;
	[SerializeField]
	private RawImage itemImage;
	[SerializeField]
	private Text itemName;
	[SerializeField]
	private PopupPartBeforeAfter gaugeBeforeAfter;
	[SerializeField]
	private Image gaugeCover;
	[SerializeField]
	private Sprite spGauge;
	[SerializeField]
	private Sprite cpGauge;
	private ReactiveProperty<float> gaugeParam = new ReactiveProperty<float>();
	private long maxGaugeValue;
	private ItemMaster master;
	private bool isInitializedGauge; // ゲージ画像の調整が終わった印。再描画関連の機能はこの印が付いてないと動かない
	private Player player;

	/// <summary>
	/// 画像、名前、ゲージを設定する
	/// </summary>
	/// <param name="item">アイテムのマスタ</param>
	/// <param name="itemNum">保有数</param>
	/// <param name="gaugeParam">ゲージパラメータ</param>
	/// <param name="isUsed">使用済みフラグ</param>
	/// <param name="onFinish">終了後のアクションなど</param>
	public void SetData(ItemMaster item, long itemNum, long gaugeParam, bool isUsed, Action onFinish)
	{
		this.player = Player.Instance;

		this.master = item;
		this.itemName.text = this.master.ItemName;

		this.itemBeforeAfter.SetData(PopupPartBeforeAfter.Type.Num, itemNum, itemNum - 1);

		// The bar fill uses the player's current charisma, while the before text uses the passed
		// gaugeParam; maxCharisma is the maximum.
		this.setGauge(PopupPartBeforeAfter.Type.CP, this.player.GetCurrentCharisma(), gaugeParam, this.player.UserStatus.maxCharisma, this.cpGauge);

		ResourceManager.Instance.LoadTexture(this.master.GetItemFileName(), (t) =>
		{
			this.itemImage.texture = t;
			if (!isUsed)
			{
				this.setParamModel();
				// The flag is set only after subscribing, so Update starts pushing values only
				// once the redraw is listening.
				this.isInitializedGauge = true;
			}
			onFinish();
		}, 1f);
	}

	private void setParamModel()
	{
		this.gaugeParam.Subscribe(param =>
		{
			this.updateValue(param);
		}).AddTo(this);
	}

	private void setGauge(PopupPartBeforeAfter.Type type, float currentGauge, long before, long max, Sprite gaugeSprite)
	{
		this.maxGaugeValue = max;
		var after = this.calculateAfterValue(before);
		this.gaugeBeforeAfter.SetData(type, before + "/" + this.maxGaugeValue, Mathf.Min(after, this.maxGaugeValue) + "/" + this.maxGaugeValue);
		this.gaugeCover.sprite = gaugeSprite;
		this.gaugeCover.transform.SetLocalScaleX(currentGauge / this.maxGaugeValue);
	}

	private int calculateAfterValue(long before)
	{
		// With before 40, max 100 and Effect 30 this gives 40 + 100 × 0.3 = 70; with before 90 it
		// gives 120, capped to 100.
		return Mathf.Min((int)(before + this.maxGaugeValue * (this.master.Effect / Percentage)), (int)this.maxGaugeValue);
	}

	private void updateValue(float currentGauge)
	{
		// The after value uses the CP truncated to int, while the before text shows the float as
		// it is.
		var after = this.calculateAfterValue((int)currentGauge);
		this.gaugeBeforeAfter.UpdateData(currentGauge + "/" + this.maxGaugeValue, Mathf.Min(after, this.maxGaugeValue) + "/" + this.maxGaugeValue);
		this.gaugeCover.transform.SetLocalScaleX(currentGauge / this.maxGaugeValue);
	}

	private void Update()
	{
		// ゲージ画像の調整が終了していたら、プレイヤーのCP(現在の活力)をリアルタイム更新
		if (this.isInitializedGauge)
		{
			// A ReactiveProperty does not notify when it is given an equal value, so the redraw
			// runs only when CP changes.
			this.gaugeParam.Value = this.player.GetCurrentCharisma();
		}
	}

	/// <summary>
	/// イベント専用。
	/// 画像、名前、ゲージを設定する
	/// </summary>
	/// <param name="item">アイテムのマスタ</param>
	/// <param name="itemNum">保有数</param>
	/// <param name="curEventCP">現在のイベントCP</param>
	/// <param name="gaugeParam">ゲージパラメータ</param>
	/// <param name="maxEventCP">イベントCP最大値</param>
	/// <param name="onFinish">終了後のアクションなど</param>
	public void SetEventData(ItemMaster item, long itemNum, long curEventCP, long gaugeParam, long maxEventCP, Action onFinish)
	{
		this.master = item;
		this.itemName.text = this.master.ItemName;

		this.itemBeforeAfter.SetData(PopupPartBeforeAfter.Type.Num, itemNum, itemNum - 1);
		// For any other effect type the gauge row and bar are left as they are.
		if (this.master.EffectType == 5)
		{
			this.setEventGauge(PopupPartBeforeAfter.Type.PMEnergy, curEventCP, gaugeParam, maxEventCP, this.cpGauge);
		}
		
		ResourceManager.Instance.LoadTexture(this.master.GetItemFileName(), (t) =>
		{
			this.itemImage.texture = t;
			onFinish();
		}, 1f);
	}
	
	private void setEventGauge(PopupPartBeforeAfter.Type type, float currentGauge, long before, long max, Sprite gaugeSprite)
	{
		// Here Effect is added as an absolute amount, not a percentage; before 40, Effect 30 and
		// max 100 give 70.
		var after = Mathf.Min((int)(before + this.master.Effect), (int)max);
		
		if (this.master.EffectType == 5)
		{
			this.gaugeBeforeAfter.SetData(
				type,
				before + "/" + max,
				Mathf.Min(after, max) + "/" + max);
		}
		
		this.gaugeCover.sprite = gaugeSprite;
		// The bar fill comes from curEventCP, while the before text uses gaugeParam.
		this.gaugeCover.transform.SetLocalScaleX(currentGauge / max);
	}
}
