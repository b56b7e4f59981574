/*
 * Lays out a gacha bonus box and then plays its stamp sequence. SetData clones the template for
 * each type 1 bonus, sends any other bonus to the single complete-bonus icon, and then destroys
 * the template. ShowStampAndPopup blocks input and stamps new normal icons. After the normal
 * tween's delay plus duration it plays the complete animation when that bonus is new. It then
 * steps the showPopup iterator by hand, and each popup's close advances it, so gotten items appear
 * one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using uTools; // uTweenScale
using UnityEngine;
using UnityEngine.UI;

public class GachaBonusItemBox : MonoBehaviour
{
	[SerializeField]
	private Button okButton;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private GachaBonusItemIcon normalItemIconBase;

	[SerializeField]
	private GachaBonusItemIcon completeBonusIcon;

	[SerializeField]
	private SsSprite completeAnimation;

	[SerializeField]
	private uTweenScale normalTween, bonusTween;

	[SerializeField]
	private GameObject stepTextBase;

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text stepNumText;

	[SerializeField]
	private Text itemBoxCount;

	[SerializeField]
	private Text attentionText;

	private readonly List<GachaBonusItemIcon> normalItemIcons = new List<GachaBonusItemIcon>();
	private BonusItem[] getItemList;
	private IEnumerator popupEnumerator;

	#region Public methods

	public void SetData(BonusBoxInfo boxInfo, BonusItem[] getItemList)
	{
		this.getItemList = getItemList;

		// 引数の個数分のボーナスアイテムを並べる //
		foreach (var item in boxInfo.bonusList)
		{
			if (item.type == 1)
			{
				var icon = Instantiate(normalItemIconBase);
				icon.SetData(item);
				normalItemIcons.Add(icon);
			}
			else completeBonusIcon.SetData(item);
		}

		// The template is destroyed only after every clone has been made.
		Destroy(normalItemIconBase.gameObject);
		titleText.text = boxInfo.message;
		stepNumText.text = boxInfo.stepNum.ToString();
		// The step label shows only when stepNum is above zero.
		stepTextBase.SetActive(boxInfo.stepNum > 0);
		var normalBonuses = boxInfo.bonusList.Where(x => x.type == 1).ToList();
		// The arguments are gotten, total and remaining type 1 bonuses; with 5 of which 2 are
		// gotten, they are 2, 5 and 3.
		itemBoxCount.text = MessageManager.GetMessage(MessageID.GachaItemBoxCount, normalBonuses.Where(x => x.isGet).Count(), normalBonuses.Count(), normalBonuses.Count-normalBonuses.Where(x => x.isGet).Count());
		attentionText.text = MessageManager.GetMessage(MessageID.GachaItemBoxAttention);

		var popup = GetComponentInParent<GachaBonusItemBoxPopup>();
		// OKボタン情報 //
		okButton.AddTapSE();
		okButton.onClick.AddListener(popup.Hide);

		// 閉じるボタン情報 //
		closeButton.AddCancelSE();
		closeButton.onClick.AddListener(popup.Hide);
	}

	public void ShowStampAndPopup()
	{
		InputBlocker.Instance.Block();
		StartCoroutine(showStamp());
	}

	#endregion

	#region Private methods

	private IEnumerator showStamp()
	{
		// 通常ボーナスのスタンプ表示アニメーション //
		foreach (var icon in normalItemIcons.Where(i => i.IsNew))
		{
			icon.ShowStamp();
		}

		// ドキドキ演出の後にコンプリートスタンプを表示 //
		yield return new WaitForSeconds(normalTween.delay + normalTween.duration);
		// Created before the branch so both paths and every popup's OnClose drive the same
		// enumerator.
		popupEnumerator = showPopup().GetEnumerator();
		if (completeBonusIcon.IsNew)
		{
			SoundManager.Instance.PlaySE(SE.LoginBonusComplete);
			completeAnimation.AnimationFinished += _ =>
			{
				completeBonusIcon.ShowStamp();
				// The first popup waits until bonusTween finishes, after the complete stamp.
				bonusTween.onFinished.AddListener(() => popupEnumerator.MoveNext());
			};
			completeAnimation.Play();
		}
		else
		{
			popupEnumerator.MoveNext();
		}
	}

	private IEnumerable showPopup()
	{
		foreach (var item in getItemList)
		{
			BasePopUp<GachaBonusItemPopup>.CreateInstance(popup =>
			{
				var icon = popup.GetComponentInChildren<GachaBonusItem>();
				icon.SetData(item);
				// Closing resumes the iterator, which creates the next item's popup; after the
				// last item MoveNext returns false, and an empty getItemList shows nothing.
				popup.OnClose += () => popupEnumerator.MoveNext();
				popup.Show();
			});

			yield return null;
		}
	}

	#endregion
}
