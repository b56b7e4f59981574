/*
 * Drives the battle scene from the load parameter. Start queues loading of the background and of
 * the stand-up illustration for every positive card id. It then initializes the phases, chains
 * each one to the next through its Finish and OnSkip events, and finally queues playing the first
 * phase. The last phase's Finish ends the scene by loading a result scene with the same parameter.
 * Update lets one tap skip the current phase, but only outside the tutorial and after the start
 * task has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Donuts.Common;

public class BattleManager : SceneBase
{
	public enum Type
	{
		Scenario,
		User,
		_,
		Legend,
		Jack,
	}
	
	
	// editor
	[SerializeField] private List<BattlePhase>	battlePhaseList;
	[SerializeField] private CollectItemCompleteManager completeManager;
	[SerializeField] private List<GameObject>	destroyRequiredObjects;


	// properties //////////////////////////////////////////////////////////
	protected override bool			isAnimationScene	{ get { return true; } }
	protected override BgmID		bgm					{ get { return BgmID.None; } }
	protected override Background	background			{ get { return Background.None; } }

	public BattleLoadParameter		Param	{ get { return this.param; } }
	public NetworkModel.Battle		Battle	{ get { return this.Param.response.battle; } }
	public Texture2D				BgImage	{ get { return this.bgImage; } }
	
	
	// private members /////////////////////////////////////////////////////
	private BattleLoadParameter		param;
	private BattlePhase				currentPhase;
	/// <summary>
	/// Starts true, so taps are ignored until the start task clears it. It is set again after one
	/// skip, so each scene allows a single skip.
	/// </summary>
	private bool					didSkip = true;

	private Texture2D	bgImage;

	
	// mono behaviour //////////////////////////////////////////////////////
	private void Start()
	{
		var param = SceneManager.Instance.LoadParameter as BattleLoadParameter;
		if (param != null)
		{
			this.param = param;

			// bg
			initTask.EnqueueLoadTexture(Param.bgImageName, t => this.bgImage = t);

			var playerIds = Battle.playerUnit.teamList.SelectMany(t => t.cardList.Select(c => c.cardId));
			var enemyIds = Battle.enemyUnit.teamList.SelectMany(t => t.cardList.Select(c => c.cardId));
			// Ids of zero or below are skipped before the CardMaster lookup; the load callbacks
			// discard the textures.
			foreach (var cardId in playerIds.Concat(enemyIds).Where(i => i > 0))
			{
				var card = CardMaster.GetByPK(cardId);
				initTask.EnqueueLoadTexture(card.GetStandUpIllustFileName(), _ => { });
			}

			// Stops one short of the end because each phase is wired to its successor. This loop
			// is the only place Initialize is called, so the last phase is not initialized here.
			for (int i = 0; i < battlePhaseList.Count - 1; ++i)
			{
				var phase = battlePhaseList[i];
				var nextPhase = battlePhaseList[i + 1];
				phase.Initialize(this.initTask);
				phase.Finish += () =>
				{
					nextPhase.gameObject.SetActive(true);
					this.currentPhase = nextPhase;
					nextPhase.Play();
				};
				phase.OnSkip += () =>
				{
					nextPhase.gameObject.SetActive(true);
					this.currentPhase = nextPhase;
					nextPhase.Skip();
				};
			}

			var endPhase = battlePhaseList.Last();
			endPhase.Finish += () =>
			{
				endPhase.gameObject.SetActive(false);
				this.endScene();
			};

			// ユーザーバトルのみバトル曲が変わる
			if (param.type == Type.User)
			{
				SoundManager.Instance.PlayBGM(BgmID.UserBattle);
			}

			// Runs after all loads queued above and calls Next so the queue can continue.
			initTask.Enqueue(() =>
			{
				var phase = battlePhaseList[0];
				phase.gameObject.SetActive(true);
				currentPhase = phase;
				phase.Play();

				this.initTask.Next();
			});
            this.startTask(() => { this.didSkip = false; });
		}
	}

	protected override void Update()
	{
		base.Update();

		if (Input.GetMouseButtonDown(0))
		{
			// チュートリアル中はスキップできないようにする
			if (SingletonBase<TutorialManager>.Instance.InTutorial)
			{
				return;
			}

		    if (this.didSkip)
		    {
		        return;
		    }

			currentPhase.Skip();
			didSkip = true;
		}
	}

	private void endScene()
	{
		SoundManager.Instance.StopSE();
		// Jack battles go to their own result scene; every other type uses BattleResult.
		var scene = this.param.type == Type.Jack
					? Scene.JackBattleResult
					: Scene.BattleResult
					;
		SceneManager.Instance.LoadScene(scene, param);
	}
}
