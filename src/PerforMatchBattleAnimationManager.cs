using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using NetworkModel;
using UnityEngine;

/// <summary>
/// Scene root of a team battle round's animation: the round title, the cut-ins of the three card
/// pairs, then the turn-by-turn HP result. The fight result comes from the saved play status; the
/// player's cards are the ones chosen in the battle scene, in the order chosen. Afterwards a
/// finished match goes to the result scene, otherwise back to the battle scene for the next round.
/// </summary>
public class PerforMatchBattleAnimationManager : PerforMatchSceneBase
{
	private const int CardsInRound = 3;

	[SerializeField] private List<PerforMatchBattlePhase> phaseList;
	[SerializeField] private PerforMatchBattler battlePlayer;
	[SerializeField] private PerforMatchBattler battleRival;

	protected override bool isAnimationScene { get { return true; } }
	protected override BgmID bgm { get { return BgmID.PerforMatchBattle; } }

	public ResTeamBattleFight TeamBattleFight { get { return PerforMatchPlayStatus.Instance.FightData; } }
	public PerforMatchBattler BattlePlayer { get { return battlePlayer; } }
	public PerforMatchBattler BattleRival { get { return battleRival; } }

	private PerforMatchBattlePhase currentPhase;
	/// <summary>
	/// Starts true so taps are ignored until the scene is shown; one skip is allowed.
	/// </summary>
	private bool didSkip = true;

	void Start()
	{
		var status = PerforMatchPlayStatus.Instance;
		var fight = status.FightData;
		var param = SceneManager.Instance.LoadParameter as PerforMatchBattleAnimationLoadParameter;

		battlePlayer.Initialize(initTask, status.UserStatus.team, makePlayerCards(param.BattleCardIds, fight));
		battleRival.Initialize(initTask, status.BattlePreparation.teamBattleRivalStatus.team, makeRivalCards(status.BattlePreparation, fight));

		// Each stage but the last starts the following one when it hands over, or skips it when
		// skipped, so a skip runs through to the last stage.
		for (int i = 0; i < phaseList.Count - 1; ++i)
		{
			var phase = phaseList[i];
			var nextPhase = phaseList[i + 1];
			phase.Initialize(initTask);
			phase.Next += () => startPhase(nextPhase);
			phase.OnSkip += () =>
			{
				nextPhase.gameObject.SetActive(true);
				currentPhase = nextPhase;
				nextPhase.Skip();
			};
		}

		var endPhase = phaseList.Last();
		endPhase.Initialize(initTask);
		endPhase.Finish += endScene;

		initTask.Enqueue(() =>
		{
			startPhase(phaseList[0]);
			initTask.Next();
		});
		startTask(() => { didSkip = false; });
	}

	protected override void Update()
	{
		base.Update();

		// The last stage takes taps itself (next turn, leave), so only earlier stages are skipped.
		if (Input.GetMouseButtonDown(0) && !didSkip && currentPhase != phaseList.Last())
		{
			didSkip = true;
			currentPhase.Skip();
		}
	}

	void startPhase(PerforMatchBattlePhase phase)
	{
		phase.gameObject.SetActive(true);
		currentPhase = phase;
		phase.Play();
	}

	/// <summary>
	/// Slot 0 of the ids sent to the server is always 0; slots 1 to 3 are the chosen user cards.
	/// </summary>
	List<PerforMatchBattleAnimationCard> makePlayerCards(long[] battleCardIds, ResTeamBattleFight fight)
	{
		var cards = new List<PerforMatchBattleAnimationCard>();
		for (int i = 1; i < battleCardIds.Length; i++)
		{
			var userCard = Player.Instance.UserCardList.First(c => c.userCardId == battleCardIds[i]);
			cards.Add(new PerforMatchBattleAnimationCard(userCard.Master, userCard.atk, userCard.hp, i, fight.playerTypeEffectList));
		}
		return cards;
	}

	/// <summary>
	/// The rival's cards of this round are the ones whose order id falls in the round's window
	/// (round 2: 4 to 6), in order; their stats come from the rival unit by group and position.
	/// </summary>
	List<PerforMatchBattleAnimationCard> makeRivalCards(ResTeamBattlePreparation preparation, ResTeamBattleFight fight)
	{
		var first = (fight.nowRound - 1) * CardsInRound;
		var ordered = fight.teamBattleRivalUnitCardList
			.Where(c => first < c.orderId && c.orderId <= first + CardsInRound)
			.OrderBy(c => c.orderId);

		var cards = new List<PerforMatchBattleAnimationCard>();
		foreach (var order in ordered)
		{
			var card = preparation.teamBattleRivalUnit.teamBattleRivalUnitCardList
				.First(c => c.group == order.group && c.position == order.position);
			var number = (int)(order.orderId - first);
			cards.Add(new PerforMatchBattleAnimationCard(CardMaster.GetByPK(card.cardId), card.atk, card.hp, number, fight.rivalTypeEffectList));
		}
		return cards;
	}

	void endScene()
	{
		var scene = TeamBattleFight.isFinish ? Scene.PerforMatchBattleResult : Scene.PerforMatchBattle;
		SceneManager.Instance.LoadScene(scene);
	}
}
