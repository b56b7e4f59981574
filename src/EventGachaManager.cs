/*
 * Scene manager for the event gacha. On Start it requests the gacha main data with exec type 2,
 * seeds ResourceNum with zero coins and the user's event point balance, and initializes the menu
 * with the first gacha. It then passes the selected node's web view button to the info panel. When
 * the panel reports a reset, onReset rebuilds the menu node from the reset response while input is
 * blocked.
 */
using UnityEngine;
using Donuts.Network;

public class EventGachaManager : GachaManager
{
	[SerializeField]
	private EventGachaInfo info;

	private void Start()
	{
		var request = makeSceneRequest<NetworkModel.ResGachaMain>(new StringParam<long>("gachaExecType", 2));
		request.OnSuccess += (res) =>
		{
			var gacha = res.gachaList[0];
			ResourceNum[PaymentType.Coin.ToString()] = 0;
			ResourceNum[PaymentType.EventPoint.ToString()] = res.userStatus.consumableEventPoint;
			initialize(gacha, 0);
			var button = (menu.SelectedNode as GachaLikeMenuNodeBase).WebViewButton;
			info.Initialize(initTask, res.userStatus, gacha, button);
			info.OnReset += onReset;
			startTask();
		};
		StartCoroutine(request.Connect());
	}
	
	private void onReset(NetworkModel.ResGachaReset res, RectTransform webViewButtonParent)
	{
		// Input stays blocked until the Release queued below runs at the end of the rebuilt init
		// queue.
		InputBlocker.Instance.Block();
		// Drops pending tasks from the earlier load before initialize queues the new node's tasks.
		initTask.Clear();
		menu.SelectedNode.SetActive(false);
		Destroy(menu.SelectedNode.gameObject);
		initialize(res.gacha, 0);
		initTask.Enqueue(InputBlocker.Instance.Release);
		var button = (menu.SelectedNode as GachaLikeMenuNodeBase).WebViewButton;
		(button.transform as RectTransform).SetParent(webViewButtonParent);
		initTask.Start();
	}
}
