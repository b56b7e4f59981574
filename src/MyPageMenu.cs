/*
 * Binds the my-page menu buttons. Each setButton call hands the next entry of buttons, in array
 * order, to MyPageButtonManager.SetAction. The order of calls in Initialize must therefore match
 * the order of buttons in the array. Initialize also sets the update-info page count and shows
 * badges on the first two buttons.
 */
using Donuts;
using Donuts.Common;
using System;
using UI.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// マイページメニューのクラス
/// </summary>
public class MyPageMenu : MenuBase
{
	[SerializeField]
	private Button[] buttons;

	[SerializeField]
	private EventRulePopup updateInfoPopup;
	public EventRulePopup UpdateInfoPopup { get { return updateInfoPopup; } }

	private int buttonIndex;
	private MyPageButtonManager buttonManager;

    public void Initialize(MyPageButtonManager myPageButtonManager, NetworkModel.ResMyPage res)
	{
		updateInfoPopup.NumberOfPages = res.updateInfoPage;

		buttonManager = myPageButtonManager;
		// プレイヤー詳細
		this.setButtonAsLoadScene(Scene.PlayerInfo);
		// フレンド
        var param = new FriendTopLoadParameter(FriendTopManager.Type.Friend);
        this.setButtonAsLoadScene(Scene.Friend, param);

        // アイドル一覧
        this.setButtonAsLoadScene(Scene.IdolList);
        // 寮一覧
        this.setButton(() => BasePopUp<DormitoryListPopup>.CreateInstance());

        // ライブラリ
        this.setButtonAsLoadScene(Scene.Library);
        // ショップ
        this.setButtonAsLoadScene(Scene.Shop);
        // アイテム
        this.setButtonAsLoadScene(Scene.Item);
        // 交換所
        this.setButtonAsLoadScene(Scene.PrizeShop);

        // レジェンドマップ
        this.setButtonAsLoadScene(Scene.Map, new MapLoadParameter(MapType.Legend));
        // ユーザーバトル
        this.setButtonAsLoadScene(Scene.UserBattleCollectSetSelect);
        // 引き継ぎ
        this.setButton(() => WebViewManager.Instance.Open(WebViewID.Inherit));
        // ヘルプ
        this.setButton(() => WebViewManager.Instance.Open(WebViewID.Help));
        // オプション
        this.setButtonAsLoadScene(Scene.Option);
        // コイン詳細
        this.setButton(delegate () {
            BasePopUp<CoinDetailPopup>.CreateInstance(popup => popup.Show());
        });

		this.setButton(() => updateInfoPopup.Show());

		// SNS
		this.setButtonAsLoadScene(Scene.SNS);

        // プレイヤー情報、フレンドのボタンに通知バッジ表示
        buttonManager.ShowNotify(buttons[0], MyPageBadgeType.PlayerInfo);
        buttonManager.ShowNotify(buttons[1], MyPageBadgeType.Friend);
	}

    private void setButtonAsLoadScene(Scene scene, ISceneLoadParameter param = null)
    {
        // scene and param are captured, so a tap loads the scene with these values. A null param
        // is passed on as null.
        this.setButton(delegate{ SceneManager.Instance.LoadScene(scene, param); });
    }

    private void setButton(UnityAction action)
    {
        buttonManager.SetAction(buttons[buttonIndex], action);
        // buttonIndex only ever increases, pointing at the next unbound button.
        buttonIndex++;
    }
}
