/*
 * Conditional gacha button where the player picks one card from the gacha's card list. The chosen
 * card id is stored in the session, shown on the icon and sent with the draw request.
 */
using System;
using System.Collections.Generic;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class GachaSelectCardButton : ConditionalGachaButtonBase
{
	[SerializeField]
	private CardIcon cardIcon;

	[SerializeField]
	private Image balloon;

	[SerializeField]
	private Sprite balloonSelectedSprite;

	protected override string selectManagerName => "Gacha/GachaSelectCard";

	protected override void initializeSelectManager(Action callback)
	{
		cardIcon.Clear();
		long[] array = gachaInfo.cardIds;
		// Opens on the stored choice if there is one, otherwise on the first card id.
		object obj = ((!IsConditionAchieved) ? ((object)array[0]) : selectedSession[gachaInfo.conditionId]);
		(selectManager as GachaSelectCardManager).Initialize(array, Array.IndexOf((Array)array, obj), callback);
	}

	protected override void onConditionAchieved(object obj)
	{
		base.onConditionAchieved(obj);
		cardIcon.SetData(CardMaster.GetByPK((long)obj));
		balloon.sprite = balloonSelectedSprite;
		balloon.SetNativeSize();
	}

	public override string GetMessage(string message)
	{
		// Reads the stored card id without checking for it, so the condition must already be
		// achieved. GetParam has the same requirement.
		Dictionary<long, object> dictionary = selectedSession;
		long conditionId = gachaInfo.conditionId;
		long cardId = (long)dictionary[conditionId];
		string cardName = CardMaster.GetByPK(cardId).CardName;
		return MessageManager.GetMessage(MessageID.ConditionalGachaSelectCardConfirm, cardName, message);
	}

	public override Donuts.Network.IParamElement GetParam()
	{
		return new StringParam<long>("selectedCardId", (long)selectedSession[gachaInfo.conditionId]);
	}
}
