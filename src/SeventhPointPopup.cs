/*
 * Popup reporting seventh points gained: it compares oldPoint with the current UserStatus value
 * and shows the gain and both totals with separators. Its button loads the PrizeShop scene.
 */
using Donuts;
using Donuts.Common;
using Donuts.Datas;
using Donuts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SeventhPointPopup : FlatPopup<SeventhPointPopup>
{
	public void SetData(int oldPoint)
	{
		var attention = this.getChild<Text>("Attention");
		var newPoint = Player.Instance.UserStatus.seventhPoint;
		// E.g. old 1,200 and new 1,500 give a gain of 300.
		var getPoint = newPoint - oldPoint;
		attention.text = MessageManager.GetMessage(MessageID.SeventhPointGet, getPoint);
		var beforeText = getChild<Text>("BeforePoint");
		beforeText.text = oldPoint.ToString("#,0");
		var afterText = getChild<Text>("AfterPoint");
		afterText.text = newPoint.ToString("#,0");

		var prizeShopButton = getChild<Button>("GoPrizeShopButton");
		prizeShopButton.AddTapSE().onClick.AddListener(() => 
		{
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.PrizeShop);
		});

		this.setCloseButton();
	}
}
