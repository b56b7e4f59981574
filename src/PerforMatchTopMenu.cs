/*
 * Full-screen menu that switches between the top page's panels. Initialize wires the cover, close,
 * unit, rule and panel buttons and initializes every panel with the same response. A panel button
 * plays the menu's hide animation first and swaps panels only afterwards. Show and Hide enable or
 * disable the menu around PerforMatchTopMenuAnimation, and Hide deactivates it only in the
 * animation's completion callback.
 */
using Donuts.Tracking;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PerforMatchTopMenu
/// パーフォーマンスマッチトップページのメニュー
/// </summary>
public class PerforMatchTopMenu : MonoBehaviour
{
	[SerializeField] Image cover;							//カバー
	[SerializeField] Button coverButton;					//カバーボタン
	[SerializeField] Button close;							//クローズボタン
	[SerializeField] Button unit;							//ユニットボタン
	[SerializeField] Button[] panelButtons;					//パネルボタン
	[SerializeField] PerforMatchTopBase[] panels;			//パネルテーブル
	[SerializeField] Button rule;							//ゲームの仕組みボタン
	[SerializeField] EventRulePopup rulePopup;				//ゲームの仕組みパネル
	[SerializeField] PerforMatchTopMenuAnimation menuAnimation;	//メニューのアニメーション

	/// <summary>
	/// Values double as indexes into panels, so the panels array must follow this order.
	/// </summary>
	public enum PanelType
	{
		Status,
		Item,
		Log,
		Rank,
		Rule
	}

    /// <summary>
    /// TopBaseの配列を取得
    /// </summary>
	/// <returns>The top bases.</returns>
    public PerforMatchTopBase[] PerforMatchTopBases
    {
        get
        {
            return panels;
        }
    }

	public void Initialize(TaskQueue task,NetworkModel.ResTeamBattleMain res)
	{
		coverButton.onClick.AddListener(() =>
		{
			Hide();
		});
		coverButton.AddCancelSE();

		close.onClick.AddListener(() =>
		{
			Hide();
		});
		close.AddCancelSE();

		unit.onClick.AddListener(() =>
		{
			PerforMatchUnitLoadParameters param = new PerforMatchUnitLoadParameters(false);
			SceneManager.Instance.LoadScene(Scene.PerforMatchUnit, param);
		});
        unit.AddTapSE();

		rulePopup.NumberOfPages = res.numRule;
		rule.onClick.AddListener(() =>
		{
			rulePopup.Show(0);
		});
		rule.AddTapSE();

		panelButtons.ForEach((b) => { 
			b.AddTapSE();
		});

		// panelButtons[i] opens panels[i], so both arrays must share the same order.
		for (int i = 0; i < panelButtons.Length; i++)
		{
			// Copied per iteration because a for-loop variable is shared, so the lambda would
			// otherwise see its final value.
			var index = i;
			panelButtons[i].onClick.AddListener(() =>
			{
				Hide(() => 
				{
					switchToTargetPanel(index);
				});
			});
		}

		panels.ForEach((c) => c.Initialize(task, res));
		menuAnimation.Initialize();
	}


	/// <summary>
	/// 特定のパネルに切り替える
	/// </summary>
	/// <param name="panelType">Panel type.</param>
    public void SwitchToTargetPanel(PerforMatchTopMenu.PanelType panelType)
    {
        switchToTargetPanel((int)panelType);
    }

    /// <summary>
    /// タイプIndexからパネルに遷移する
    /// </summary>
    /// <param name="i">The index.</param>
	void switchToTargetPanel(int i)
	{
		// Only the first shown panel other than the target is hidden, and the target is shown in
		// its callback. If no other panel is shown, nothing happens.
		foreach (var p in panels)
		{
            if (!p.isShow) { continue; }           //表示していなければ無視
			// Panels are matched by GameObject name, so two panels with the same name count as the
			// same one.
			if (panels[i].gameObject.name == p.gameObject.name) { continue; }	//同じパネルなら無視
			p.Hide(() =>
            {
				panels[i].Show(false);
			});
			break;
		}
	}


	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		menuAnimation.PlayShowAnimation();
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Hide(Action callback = null)
	{
		menuAnimation.PlayHideAnimation(() => {
			// The callback runs before the menu is deactivated.
			if (callback != null)
			{
				callback();
			}
			gameObject.SetActive(false);
		});
	}

	public void HideAllPanels()
	{
		// Deactivates the menu at once, without playing the hide animation.
		panels.ForEach((p) => p.Hide(null, true));
		gameObject.SetActive(false);
	}
}
