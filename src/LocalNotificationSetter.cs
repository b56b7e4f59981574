/*
 * Schedules local notifications when the app pauses and cancels them all when it is enabled or
 * resumed, so reminders are only pending while in the background. On pause it adds gauge-recovery
 * reminders and a coin-limit reminder, as the player's options allow.
 */
using System;

using UnityEngine;
using LocalNotification;
using Donuts.Common;

public class LocalNotificationSetter : MonoBehaviour
{
	#region MonoBehaviour member
	private void OnEnable() 
	{
		LocalNotificationManager.CancelAllNotification();
	}
	
	private void OnApplicationPause(bool pauseStatus) 
	{
		if(pauseStatus && Player.Instance != null && Player.Instance.UserStatus != null)
		{
            var notification = Player.Instance.Option.Notification;
            
			if(notification.Recovery == true)
			{
                this.setRecoveryNotification(GaugeManager.Type.Charisma, MessageID.Charisma);
				
				if(Player.Instance.EventCP != null)
				{
                    this.setRecoveryNotification(GaugeManager.Type.Event, Player.Instance.EventCP.Name);
				}
            }
			
			if (notification.FreeCoinLimit == true)
			{
				// Fires the server-configured offset before the next coin limit. If that moment
				// has passed, time is zero or less and nothing is scheduled.
				int time = Player.Instance.GetNextCoinLimit() - ServerConstKeyExtension.GetValue(ServerConstKey.CoinLimitNotificationTime);	// 指定時間前に通知
				if (time > 0)
				{
					string name = MessageManager.GetMessage(MessageID.CoinLimitNotification);
					LocalNotificationManager.SetNotification(name, time, name);
				}
			}
		}
		else
		{
			LocalNotificationManager.CancelAllNotification();
		}
	}
	#endregion MonoBehaviour member

	#region Instance method
	/// <summary>
	/// A remaining recovery time of 0 or less schedules nothing.
	/// </summary>
	private void setRecoveryNotification(GaugeManager.Type type, MessageID name)
	{
		int time = Player.Instance.GetRestRecoveryTime(type);
		if(time > 0)
		{
            string message = MessageManager.GetMessage(name) + MessageManager.GetMessage(MessageID.RecoveryNotification);
            LocalNotificationManager.SetNotification(message, time, message);
		}
	}
	#endregion Instance method
}
