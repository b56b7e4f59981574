/*
 * Fills one side's panel from a battle user: name, level, HP and attack, and queues the name logo
 * and illustration of the first card of the first team. IsStatusUp is true when either stat rises.
 * The manager calls StartStatusUpAnimation after its fade-in.
 */
using Helpers;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class LiveBattlePreparationPanel : MonoBehaviour
{
	[SerializeField] private Text userName;
	[SerializeField] private RawImage charaNameLogo;
	[SerializeField] private RawImage chara;
	[SerializeField] private Text level;
	[SerializeField] private LiveBattlePreparationStatusPanel hp;
	[SerializeField] private LiveBattlePreparationStatusPanel atk;
	[SerializeField] private Color32 upColor;

	/// <summary> 演出再生モードか判定 </summary>
	public bool IsStatusUp { get; private set; }

	/// <summary> ユーザー情報を適用 </summary>
	public void Initialize(TaskQueue task, LiveBattleUserInfo info)
	{
		var CurrentCharacterId = info.teamList[0].cardList[0].cardId;
		userName.text = info.name;
		level.text = info.level.ToString();
		hp.Initialize(info.baseHp, info.effectedHp);
		atk.Initialize(info.baseAtk, info.effectedAtk);
		// Valid only after both status panels are initialized, because each panel sets its own
		// flag in Initialize.
		IsStatusUp = hp.IsStatusUp || atk.IsStatusUp;

		var cardMaster = CardMaster.GetByPK(CurrentCharacterId);
		task.EnqueueLoadTexture(cardMaster.GetNameBGFileName(), tex => charaNameLogo.texture = tex);
		task.EnqueueLoadTexture(cardMaster.GetStandUpIllustFileName(), tex => chara.texture = tex);
	}

	public void StartStatusUpAnimation()
	{
		hp.StartAnimation();
		atk.StartAnimation();
	}
}
