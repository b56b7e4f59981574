/*
 * Fetches the news list from the server when initialized and fills inactive template buttons with
 * the entries in order. When the server flags more, it adds a "see more" entry. An empty list
 * destroys the popup and shows a "no news" message instead. Each button opens the entry's URL if
 * it has one, and otherwise acts by the entry's type.
 */
using System.Linq;

using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class NewInformationPopup : BasePopUp<NewInformationPopup>
{
	public enum Type
	{
		/// <summary>
		/// The ordinals are offsets from MessageID.NewInformationNotExist, with None at offset 0.
		/// Order matters, and SeeMore is 8.
		/// </summary>
		None,
		/// <summary>誕生日</summary>
		Birthday,
		/// <summary>フレンド承認</summary>
		FriendApproval,
		/// <summary>フレンド上限</summary>
		FriendLimitUp,
		/// <summary>アイドル獲得</summary>
		IdolGet,
		/// <summary>一言挨拶</summary>
		Greeting,
		/// <summary>他人のバトルログ種別</summary>
		Battle,
		/// <summary>テキスト（URL無し）</summary>
		FreeText,
		/// <summary>お知らせ一覧の「もっと見る」</summary>
		SeeMore
	}

	protected override void initialize()
	{
		GetComponentInParent<Canvas>().sortingOrder = 1499;
		// includeInactive is true so that hidden template buttons are collected; setButton
		// activates each one it uses.
		var buttons = main.GetComponentsInChildren<Button>(true);
		setCloseButton(false);
		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResNewInformation>();
		request.OnSuccess += delegate(NetworkModel.ResNewInformation res)
		{
			var infomations = res.informationList.ToList();

			// お知らせがなかった時の処理
			if (infomations.Count == 0)
			{
				// The input blocker is released and the object destroyed here because Show is
				// never reached on this path.
				InputBlocker.Instance.Release();
				Destroy(this.gameObject);
				SimplePopup.OkMessageWindow(MessageID.NewInformationNotExist);
				return;
			}

			if (res.seesMore)
			{
				// A default-constructed entry is added, relying on setButton to map an infoType of
				// 0 to SeeMore.
				infomations.Add(new NetworkModel.Information());
			}

			for (var i = 0; i < infomations.Count; i++)
			{
				// Entry i uses button i, so the entries, including the extra one, must not
				// outnumber the template buttons.
				setButton(buttons[i], infomations[i]);
			}

			Show();
		};
		StartCoroutine(request.Connect());

		base.initialize();
	}

	private void setButton(Button button, NetworkModel.Information info)
	{
		button.gameObject.SetActive(true);

		// An infoType of 0 becomes 8, which is SeeMore. Any other value is cast directly, e.g. 3
		// gives FriendLimitUp.
		var type = (Type)(info.infoType != 0 ? info.infoType : 8);
		// The label ID is the base ID plus the type, e.g. Greeting (5) uses the ID five past
		// NewInformationNotExist, formatted with infoParam.
		var text = MessageManager.GetMessage((MessageID)((int)MessageID.NewInformationNotExist + (int)type), info.infoParam);
		button.GetComponentInChildren<Text>().text = text;

		// ボタンに各お知らせの処理を割り当てる
		button.onClick.AddListener(() =>
		{
			SoundManager.Instance.PlaySE(SE.ButtonTap);

			if (!string.IsNullOrEmpty(info.url))
			{
				// 個別URLの指定がある場合は優先
				WebViewManager.Instance.Open(info.url);
				return;
			}

			// Birthday, IdolGet, FreeText and None have no case here, so tapping them only plays
			// the sound.
			switch (type)
			{
				case Type.FriendApproval:
                    var param = new FriendTopLoadParameter(FriendTopManager.Type.Friend);
                    SceneManager.Instance.LoadScene(Scene.Friend, param);
                    break;

				case Type.FriendLimitUp:
					param = new FriendTopLoadParameter(FriendTopManager.Type.Search);
					SceneManager.Instance.LoadScene(Scene.Friend, param);
					break;

				case Type.Greeting:
					param = new FriendTopLoadParameter(FriendTopManager.Type.Comment);
					SceneManager.Instance.LoadScene(Scene.Friend, param);
					break;

				case Type.Battle:
					SceneManager.Instance.LoadScene(Scene.BattleLog);
					break;

				case Type.SeeMore:
					WebViewManager.Instance.Open(WebViewID.NewInformation);
					break;
			}
		});
	}
}
