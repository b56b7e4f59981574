/*
 * Sends Unity Analytics custom events. SetButtons and SetAllButtons add a click listener to each
 * given button that sends "<loading scene>.ButtonTap" with the button's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Donuts.Common;

// 独自解析データ送信用の定義・手続きが集まったクラス
public static class UnityAnalytics
{
	static Dictionary<string, object> buttonTapDictionary= new Dictionary<string, object>();

	// ボタン押下のみデータ送信
	public static void SetAllButtons(GameObject root)
	{
		SetButtons( root.GetComponentsInChildren<Button>(true) );
	}

	// ボタン押下のみデータ送信
	public static void SetButtons( params Button[] buttons )
	{
		// The scene name is read when listeners are attached, not at click time.
		string eventName = SceneManager.Instance.LoadingScene + ".ButtonTap";
		buttons.ForEach(b =>
			{
				Button button = b;
				b.onClick.AddListener( () => 
					{
						// One shared dictionary is reused for every tap, and each write replaces
						// the previous name.
						buttonTapDictionary["ButtonName"] = button.name;
						Send( eventName, buttonTapDictionary );
					});
			});
	}

	public static void Send( string eventName, Dictionary<string, object> data )
	{
		Analytics.CustomEvent( eventName, data );
	}
}
