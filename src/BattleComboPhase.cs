/*
 * Runs the combo step of a battle: the HP changes caused by each side's combos and their on-screen
 * text. Awake shows the background with the manager's background image and pauses it. Initialize
 * hands each side's combo list to its battler for the HP effect. Play shows the player's combo
 * text, then the enemy's, and then finishes the phase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleComboPhase : BattlePhase
{
	[SerializeField] private SsSprite		ssBackground;
	[SerializeField] private List<SsSprite>	ssCharaList;
	[SerializeField] private SsSprite		ssComboCutin;
	
	private readonly SsIndices BackgroundIndex		= new SsIndices(0, 5);
	private readonly SsIndices BackgroundSplitIndex	= new SsIndices(0, 6);

	/// <summary>
	/// Each access returns a new List copy of the battle's combo data.
	/// </summary>
	private List<NetworkModel.Combo> playerComboList
	{
		get { return this.manager.Battle.combo.playerComboList.ToList(); }
	}

	private List<NetworkModel.Combo> enemyComboList
	{
		get { return this.manager.Battle.combo.enemyComboList.ToList(); }
	}
	
	
	protected override void Awake()
	{
		base.Awake();
		
		this.ssBackground.gameObject.SetActive(true);
		this.ssBackground.SetTextureOfImage(this.BackgroundIndex, this.manager.BgImage);
		this.ssBackground.SetTextureOfImage(this.BackgroundSplitIndex, this.manager.BgImage);
		this.ssBackground.Pause();
	}

	public override void	Initialize(TaskQueue queue)
	{
		// animate hp
		this.battlePlayer.AddComboEffectHp(this.playerComboList);
		this.battleEnemy.AddComboEffectHp(this.enemyComboList);
	}

	/// <summary>
	/// The enemy text starts only from the player's completion callback, and onFinish runs only
	/// from the enemy's, so the phase ends after both have been shown.
	/// </summary>
	public override void	Play()
	{
		// show combo text
		this.battlePlayer.ShowComboText(this.playerComboList,
		() => this.battleEnemy.ShowComboText(this.enemyComboList, this.onFinish));

		// コンボで即死した場合はシナリオもコンボもバトル中止の旨を表示
		// 厳密にはプレイヤーのコンボで敵の残りHPを削りきった場合のみだけど、
		// 敵のコンボで味方を倒してもこのバトルが中止になることはないので、
		// プレイヤーのコンボのみでチェックを行う
		if (this.playerComboList.Any())
		{
			var message = MessageManager.GetMessage(MessageID.BattleConeyCombo);
			this.showConey(message);
		}
	}

	protected override void	onTextAppear()
	{
		this.ssConey.Pause();
	}

	/// <summary>
	/// Stops both battlers' combo effects before hiding the cut-in, the characters and this phase.
	/// </summary>
	protected override void	destroyAnimations()
	{
		this.battlePlayer.AbortCombo();
		this.battleEnemy.AbortCombo();
		this.hideConey();
		this.ssComboCutin.gameObject.SetActive(false);
		this.ssCharaList.ForEach(ss => ss.gameObject.SetActive(false));
		this.gameObject.SetActive(false);
	}
}
