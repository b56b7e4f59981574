/*
 * Builds the queue of screens shown when my page opens. Setup must run first. It stores the
 * manager and response, then enqueues in fixed order: scenario, movie, reward popups, forced
 * popup, review prompt, first news web view and ing opening. Each step calls Next only when its
 * screen finishes, so screens appear one at a time. A step whose check fails at Setup adds
 * nothing.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using UI.Common;
using UnityEngine;

/// <summary>
/// マイページの画面遷移時に表示する演出リスト
/// </summary>
public class MyPageShowTask : TaskQueue
{
	private MyPageManager manager;
	private NetworkModel.ResMyPage res;

	/// <summary>
	/// 情報を初期化
	/// </summary>
	/// <param name="manager">親クラスのマネージャ</param>
	/// <param name="res">レスポンス</param>
	public void Setup(MyPageManager manager, NetworkModel.ResMyPage res)
	{
		this.manager = manager;
		this.res = res;

		this.checkScenario();
		this.checkMovie();
		this.checkRewardPopup();
		this.checkForcePopup();
		this.checkReviewPopup();
		this.checkWebView();
		this.checkIngOpen();
	}

	/// <summary>
	/// シナリオがあればplay
	/// </summary>
	private void checkScenario()
	{
		if (!string.IsNullOrEmpty(this.res.scenarioScript))
		{
			this.Enqueue(() =>
						{
							// インスタンス化
							AdvPlayer.CreateInstance(this.res.scenarioScript, delegate(AdvPlayer player)
							{
								player.Finish += this.Next;
								player.Play(true, true, true, AdvPlayer.SkipType.HasRecollection);
							});
						});
		}
	}

	/// <summary>
	/// アップデート情報があれば説明ポップアップを表示
	/// </summary>
	private void checkUpdateInfo()
	{
		// The stored version is updated when the popup opens, not when it closes, so each new
		// version shows the popup once.
		if (SaveManager.GetString(SaveKey.UpdateInfoCheckVersion, string.Empty) != res.updateInfoVersion)
		{
			this.Enqueue(() => {
				SaveManager.SetString(SaveKey.UpdateInfoCheckVersion, res.updateInfoVersion);
				manager.Menu.UpdateInfoPopup.OnClose += Next;
				manager.Menu.UpdateInfoPopup.Show();
			});
		}
	}

	private void checkMovie()
	{
		if (!string.IsNullOrEmpty(this.res.movie))
		{
			this.Enqueue(() => {
				MoviePlayer.Play(res.movie, this.Next);
			});
		}
	}

	/// <summary>
	/// 報酬ポップアップがあれば表示する
	/// </summary>
	private void checkRewardPopup()
	{
		if (res.rewardPopupList == null) return;

		// Each popup gets its own step. The foreach variable is fresh on each iteration, so each
		// lambda shows its own popup.
		foreach (NetworkModel.RewardPopupData rewardPopup in res.rewardPopupList)
			Enqueue(() => { rewardPopup.Show(this.Next); }); // closeすると、Next
	}
	/// <summary>
	/// 強制ポップアップがあれば表示
	/// </summary>
	private void checkForcePopup()
	{
		var forcePopup = Player.Instance.GetSession<NetworkModel.ForcePopup>(SessionKey.MypageForcePopup, null, true);
		if (forcePopup != null)
		{
			Enqueue(() => { forcePopup.ShowPopup(this.Next); });
		}

	}
	/// <summary>
	/// Webviewを表示するか
	/// </summary>
	private void checkWebView()
	{
		// 一時フラグを使い、1回目だけ表示を行う
		var firstWebviewDisplayed = Player.Instance.GetSession<bool>(SessionKey.FirstWebviewDisplayed, false);

		// The flag is read at Setup but written only when the step runs. Because it is kept in the
		// player session, the news page opens on the first qualifying my-page visit of that
		// session.
		if (firstWebviewDisplayed == false)
		{
			Enqueue(() =>
			{
				Player.Instance.SetSession(SessionKey.FirstWebviewDisplayed, true);
				WebViewManager.Instance.Open(WebViewID.News);
				WebViewManager.Instance.OnClose += this.Next;
			});
		}
	}

	/// <summary>
	/// レビューポップアップ表示
	/// </summary>
	private void checkReviewPopup()
	{
		// The visit is counted on every Setup, even when the prompt is not shown.
		ReviewerInfo.CountMyPageVisit();
		if (!ReviewerInfo.CanShowReviewWindow())
		{
			return;
		}

		this.Enqueue(() =>
					{
						BasePopUp<SimplePopup>.CreateInstance(delegate(SimplePopup popup)
						{
							popup.AddTopInformation(MessageID.ReviewRecommendMessage);
							// Yes opens the store and No has no action. The queue advances through
							// the popup's OnClose.
							popup.AddButton(MessageID.ButtonLabelYes, () => UniStoreOpener.OpenStore(),
							                MessageID.ButtonLabelNo, null);
							popup.OnClose += this.Next;
						});
					});
	}

	/// <summary>
	/// イング開始演出表示
	/// </summary>
	private void checkIngOpen()
	{
        var ingInfo = res.ingInfo;
        if (ingInfo == null)
        {
            return;
        }

		this.Enqueue(() => {
                            // イング開放フラグを設定
                            Player.Instance.SetSession(SessionKey.OpenIng, true);

			AdvPlayer.CheckFirstView(12000, this.Next, true);
		});
	}

}
