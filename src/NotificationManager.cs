using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;

/// <summary>
/// Sends this device's push token (from the push service, OneSignal) to the server, so that the server can
/// send notifications to the logged-in player.
/// </summary>
public class NotificationManager : SingletonMonoBehaviour<NotificationManager>
{
	/// <summary>
	/// The push service hands the ids over once it has them; a device without a token registers nothing.
	/// </summary>
	public void RegisterToken()
	{
		OneSignal.IdsAvailable((playerId, pushToken) =>
		{
			if (string.IsNullOrEmpty(pushToken))
			{
				Debug.Log("NotificationManager: no push token yet");
				return;
			}
			var req = SingletonBase<ApiClient>.Instance.MakeRequest<ResRegistDeviceToken>(
				new StringParam<string>("device_token", pushToken),
				new StringParam<string>("player_id", playerId));
			// A failed registration is not shown to the player; it is sent again at the next login.
			req.OnError -= req.DefaultError;
			StartCoroutine(req.Connect());
		});
	}
}
