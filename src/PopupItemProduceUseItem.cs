/*
 * Previews spending a potential item on a card. One cover shows the card's current potential
 * against its SkillPotential maximum, and a second animates toward the value reached after using
 * the chosen count. SetData picks per-type sprites, then runs a TaskQueue that loads the texture,
 * sets up either the selection interface or the use interface, and then calls onFinish. The
 * selection interface has plus and minus buttons with long tap. The use interface shows the held
 * count before and after. Each change of point sets the target to potential + Effect × count,
 * restarts the gauge animation and writes the count to SelectedItemNum.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UniRx;

public class PopupItemProduceUseItem : AddTakeButtonBase
{
	private const float MoveTime = 0.5f; // ゲージ演出の移動時間
	
	[SerializeField]
	private RawImage itemImage;
	[SerializeField] 
	private Text itemName;
	[SerializeField] 
	private Image gaugeFrame; // ゲージテキストの枠
	[SerializeField] 
	private Image gaugeCover; // 現在のゲージの枠
	[SerializeField] 
	private Image currentPointCover; // 増えるポイントのカバー
	[SerializeField] 
	private Image typeIcon; // 属性アイコン
	[SerializeField] 
	private Image skillIcon; // スキルアイコン
	[SerializeField] 
	private Sprite[] gaugeFrameSprites; // ゲージ枠のスプライト
	[SerializeField] 
	private Sprite[] gaugeCoverSprites; // ゲージカバーのスプライト
	[SerializeField] 
	private Sprite[] currentPointCoverSprites; // ゲージカバーのスプライト
	[SerializeField] 
	private Sprite[] typeIconSprites; // アイコンのスプライト
	[SerializeField] 
	private Sprite[] skillIconSprites; // アイコンのスプライト

	[SerializeField] 
	private GameObject useSelectArea;
	[SerializeField] 
	private CanvasButton plusButton;
	[SerializeField] 
	private CanvasButton minusButton;
	[SerializeField] 
	private Text valueText;
	[SerializeField] 
	private PopupPartBeforeAfter itemUseNumberFrame;

	private ReactiveProperty<int> point = new ReactiveProperty<int>();
	private CardMaster cardMaster;
	private ItemMaster itemMaster;
	/// <summary>
	/// Read from Player inside SetData's queued step; caps the selected count and the plus button.
	/// </summary>
	private int maxNum; // 最大使用アイテム数
	/// <summary>
	/// Together with oldGaugeValue this is the start of the next animation; moveGauge rewrites both
	/// on every step, so a new animation starts where the cover currently is.
	/// </summary>
	private float oldGaugeScale; // ポイントアイテム使用前の取得ポテンシャルゲージ
	private float oldGaugeValue; // ポイントアイテム使用前の取得ポテンシャル
	private int totalGaugeParam; // アイテム使用後の取得ポテンシャル
	private bool isSelectPopup; // 選択用かどうか
	private NetworkModel.Potential potentialData;
	private SimplePopup popup;
	
	public void SetData(SimplePopup popup, NetworkModel.UserCard card, NetworkModel.Potential potential, ItemMaster itemMaster, int useNum, bool isSelectPopup, Action onFinish)
	{
		this.potentialData = potential;
		this.popup = popup;
		this.itemMaster = itemMaster;
		this.isSelectPopup = isSelectPopup;
		this.cardMaster = card.GetPotentialCard(potential.cardTypeId);

		var task = new TaskQueue();
		// アイテムの画像をロード。
		task.EnqueueLoadTexture(itemMaster.GetItemFileName(), (t) => this.itemImage.texture = t);

		// それぞれの属性に適したsprite演出
		int typeId = (int)this.potentialData.cardTypeId;
		// The card type id indexes all five sprite arrays, so each array needs an entry at every
		// type id in use.
		this.gaugeCover.sprite = this.gaugeCoverSprites[typeId];
		this.gaugeFrame.sprite = this.gaugeFrameSprites[typeId];
		this.typeIcon.sprite = this.typeIconSprites[typeId];
		this.skillIcon.sprite = this.skillIconSprites[typeId];
		this.currentPointCover.sprite = this.currentPointCoverSprites[typeId];

		task.Enqueue(() =>
		{
			this.setGaugePointIcon();
			this.maxNum = (int)Player.Instance.GetItemNum(this.itemMaster.ItemId);
			// The increase cover starts at the same scale as the current gauge, so only the added
			// part shows beyond it.
			this.oldGaugeScale = this.setGotGaugeParameter(this.potentialData);
			this.oldGaugeValue = this.convertScaleToParameter(this.oldGaugeScale);
			this.currentPointCover.transform.SetLocalScaleX(this.oldGaugeScale);

			if (this.isSelectPopup)
			{
				// 選択用インターフェースに更新。
				this.useSelectArea.SetActive(true);
				this.plusButton.SetType(MessageID.ButtonLabelPlus);
				this.minusButton.SetType(MessageID.ButtonLabelMinus);

				// In selection mode the passed useNum is the initial count and can then be
				// changed.
				this.valueText.text = useNum.ToString();

				this.plusButton.ButtonTapped += this.increaseItemNum;
				this.minusButton.ButtonTapped += this.decreaseItemNum;
				this.addLongTapEvent(this.plusButton.GetComponent<Button>(), this.increaseItemNum);
				this.addLongTapEvent(this.minusButton.GetComponent<Button>(), this.decreaseItemNum);

				this.itemName.text = this.itemMaster.ItemName;
			}
			else
			{
				// 使用用インターフェースに更新。
				this.itemUseNumberFrame.gameObject.SetActive(true);

				// In use mode the count is fixed; the row shows held count before and held minus
				// useNum after, which PopupPartBeforeAfter turns red if negative.
				this.itemName.text = this.itemMaster.ItemName + "×" + useNum;
				var itemNum = (int)Player.Instance.GetItemNum(this.itemMaster.ItemId);
				this.itemUseNumberFrame.SetData(PopupPartBeforeAfter.Type.Num, itemNum, itemNum - useNum);
			}
			// Subscribing before setting point means the assignment below fires the callback that
			// starts the first gauge animation.
			this.setModel();
			this.point.Value = useNum;
			task.Next();
		});
		task.Enqueue(onFinish);
		task.Start();
	}

	// 属性アイコン表示/非表示。
	private void setGaugePointIcon()
	{
		this.typeIcon.gameObject.SetActive(this.cardMaster.TypePotential != 0);
	}

	// 取得ポテンシャル(ゲージ)を演出
	private float setGotGaugeParameter(NetworkModel.Potential potential)
	{
		// 今現在の値でゲージの最大値で割って調整。
		this.gaugeCover.transform.SetLocalScaleX((float)potential.potential / (float)this.cardMaster.SkillPotential);
		return this.gaugeCover.transform.localScale.x;
	}

	// 取得ポテンシャルゲージを演出する。
	private void animateGauge(float startParam, int endParam)
	{
		// Stops any running animation so two coroutines never write the same scale.
		this.StopAllCoroutines();
		// The target is capped at SkillPotential so the cover never goes past full width.
		if (endParam >= this.cardMaster.SkillPotential)
		{
			endParam = this.cardMaster.SkillPotential;
		}

		this.StartCoroutine(this.moveGauge(this.currentPointCover, startParam, endParam));
	}

	// 取得ポテンシャルゲージ演出用のコルーチン
	private IEnumerator moveGauge(Image target, float startParam, int endParam)
	{
		// Each easing step records the cover's scale before moving it, then sets lerp(start, end,
		// v) / SkillPotential; start 30, end 90, SkillPotential 120 and v 0.5 give 60/120 = 0.5.
		return GameUtility.Easing(MoveTime, (v) =>
		{
			this.oldGaugeScale = target.transform.localScale.x;
			this.oldGaugeValue = this.convertScaleToParameter(this.oldGaugeScale);
			target.transform.SetLocalScaleX(Mathf.Lerp(startParam, endParam, v) / this.cardMaster.SkillPotential);
		});
	}
	
	// 取得ポテンシャルをゲージに変換。
	private float convertScaleToParameter(float scaleX)
	{
		// Inverse of the scale conversion: scale 0.25 with SkillPotential 120 gives 30.
		return this.cardMaster.SkillPotential * scaleX;
	}

	private void setModel()
	{
		this.point.Subscribe(t =>
		{
			// ゲージ演出。
			var totalParam = this.itemMaster.Effect * t;
			// With Effect 20, t 3 and potential 30 the target is 30 + 60 = 90, before the cap in
			// animateGauge.
			this.totalGaugeParam = (int)this.potentialData.potential + totalParam;
			this.animateGauge(this.oldGaugeValue, this.totalGaugeParam);

			if (this.isSelectPopup)
			{
				// ボタンと表示テキストを更新。
				this.minusButton.IsEnabled = t > 1;
				// Plus stays on only while more items are held and the target is still below the
				// maximum, so the count cannot push the gauge past full.
				this.plusButton.IsEnabled = t < this.maxNum && this.totalGaugeParam < this.cardMaster.SkillPotential;
				this.valueText.text = t.ToString();
			}
			this.popup.SelectedItemNum = t;
		}).AddTo(this);
	}

	private void increaseItemNum()
	{
		this.addValue(1);
	}

	private void decreaseItemNum()
	{
		this.takeValue(1);
	}
	
	private void addValue(int value)
	{
		// Also stops long-tap repeats once the target already reaches SkillPotential.
		if (value < 0 || this.addPointValueCheck())
		{
			return;
		}

		this.point.Value = Mathf.Min(this.point.Value + value, this.maxNum);
	}

	/// <summary>
	/// マックスよりオーバーしているかどうか、また、取得ポテンシャルよりオーバーしているかどうかのチェック。
	/// </summary>
	/// <returns>false: OK、true: Error</returns>
	private bool addPointValueCheck()
	{
		// ポイントの最大値チェックと取得ポテンシャルの最大値チェック。
		return this.point.Value > this.maxNum || this.totalGaugeParam >= this.cardMaster.SkillPotential;
	}

	private void takeValue(int value)
	{
		if (value < 0 || this.point.Value <= 1)
		{
			return;
		}

		// The count never drops below 1.
		this.point.Value = Mathf.Max(this.point.Value - value, 1);
	}

	private void OnDestroy()
	{
		// Stops the gauge coroutine when the object is destroyed.
		this.StopAllCoroutines();
	}
}
