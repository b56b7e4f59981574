/*
 * Carries out key/value callbacks from web pages. Analyze switches on the key to close, open a
 * URL, play a movie, start title inheritance, play an adventure scene or load a game scene. The
 * value is split on commas into a queue that is read front to back. loadScene takes the first item
 * as the scene, either a web scene number mapped through WebViewSceneId or a Scene name.
 * GetLoadParameter then reads the remaining items as that scene's arguments.
 */
using System.Collections.Generic;
using Donuts;
using UnityEngine;
using Donuts.Common;

/// <summary>
/// サーバーからのコールバックを解析するクラス
/// </summary>
public static class ServerCallbackAnalyzer
{
	/// <summary>
	/// パラメーター読み込み
	/// </summary>
	private class ParameterAnalyzer : Queue<string>
	{
		/// <summary>
		/// "1064,2" becomes the queue "1064", "2"; an empty value still yields one empty item.
		/// </summary>
		public ParameterAnalyzer(string value)
			: base(value.Split(','))
		{
		}

		private int dequeueInt()
		{
			// Throws if the queue is empty or the item is not an integer.
			return int.Parse(Dequeue());
		}

		/// <summary>
		/// Each scene reads its own number of items. Shop, PlayerInfo, Gacha, SongSelect and Map
		/// accept an empty queue; PrizeShop, Friend and Episode dequeue unconditionally.
		/// </summary>
		public ISceneLoadParameter GetLoadParameter(Scene scene)
		{
			switch (scene)
			{
				case Scene.Shop:
					return Count <= 0 ? null : new ShopLoadParameter((ItemCategory)dequeueInt(), null);
				case Scene.PlayerInfo:
					return Count <= 0 ? null : new PlayerInfoLoadParameter(dequeueInt());
				case Scene.PrizeShop:
                    // Reads two items in order: reward type, then a number.
                    return new PrizeShopLoadParameter((RewardType)dequeueInt(), dequeueInt());
				case Scene.Friend:
					var type = (FriendTopManager.Type)dequeueInt();
					var innerParam = new FriendLoadParameter((NetworkModel.RelationType)dequeueInt());
					return new FriendTopLoadParameter(type, innerParam);
				case Scene.Gacha:
					// Adds one to the value, so "0" selects gacha 1.
					return Count <= 0 ? null : new GachaLoadParameter(dequeueInt() + 1);
				case Scene.SongSelect:
					// SongSelect returns no parameter; the chosen category is stored in
					// LiveStageSongSelectStatus, and Normal is used when no item remains.
					LiveStageSongSelectStatus.UpdateCategory(Count <= 0 ? ChartCategory.Normal : (ChartCategory)dequeueInt());
					return null;
				case Scene.Episode:
					// Reads three integers in order for the layer configuration.
					var config = new EpisodeLoadParameter.LayerConfig(dequeueInt(), dequeueInt(), dequeueInt());
					return new EpisodeLoadParameter(config);
				case Scene.Map:
					// Converts the item with ToEnum instead of dequeueInt, and falls back to
					// MapType.Normal when nothing is left.
					return new MapLoadParameter(Count <= 0 ? MapType.Normal : Dequeue().ToEnum<MapType>());
				default:
					return null;
			}
		}
	}

	/// <summary>
	/// 指定した値、キーからコールバック時にする時の処理振り分け
	/// </summary>
	/// <param name="key">キー名</param>
	/// <param name="value">パラメーター値</param>
	/// <returns>Webからの動き</returns>
	public static bool Analyze(string key, string value)
	{
		// Built for every key, but the URL and movie cases use the raw value instead of the queue.
		var param = new ParameterAnalyzer(value);

        switch (key)
        {
            // The result is true for close, sceneto, movie, inherit and adv, and false for the URL
            // keys and unknown keys.
            case "close":
                return true;
            case "sceneto":
				loadScene(param);
                return true;
            case "webto":
                // The value supplies everything after the scheme colon; "webtos" does the same
                // with https.
                Application.OpenURL("http:" + value);
                return false;
            case "webtos":
                Application.OpenURL("https:" + value);
                return false;
            case "movie":
                MoviePlayer.Play(value, null);
                return true;
            case "inherit":
                // Inheritance runs only while a TitleManager exists, using the next two items in
                // order.
                var title = Object.FindObjectOfType<TitleManager>();
                if (title != null)
                {
                    title.ConnectInherit(param.Dequeue(), param.Dequeue());
                }
                return true;
            case "adv":
                // The first item names the adventure; any items left over form a scene load that
                // runs once the player finishes.
                AdvPlayer.CreateInstance(param.Dequeue(), (player =>
                {
                    if (param.Count > 0)
                    {
                        player.Finish += () =>
                        {
                            loadScene(param);
                        };
                    }

                    player.Play(true, true, true, AdvPlayer.SkipType.HasRecollection);
                }));
                return true;
            default:
                return false;
        }
	}

	/// <summary>
	/// 指定した値、キーを元にロードする
	/// </summary>
	/// <param name="value">値</param>
	/// <param name="forceReload">強制ロードフラグ</param>
	public static void LoadScene(string value, bool forceReload = false)
	{
		// Public entry for code that has a raw comma-separated value.
		loadScene(new ParameterAnalyzer(value), forceReload);
	}

	/// <summary>
	/// 指定した値、キーを元にロードする
	/// </summary>
	/// <param name="param">URLからの指定値</param>
	private static void loadScene(ParameterAnalyzer param, bool forceReload = false)
	{
		var scene = Scene.None;

		var sceneValue = param.Dequeue();
		int sceneInt;
		// A numeric scene is first renamed through WebViewSceneId, e.g. 1064 becomes "Shop", and
		// that name is then parsed as a Scene.
		if (int.TryParse(sceneValue, out sceneInt))
		{
			sceneValue = ((WebViewSceneId)sceneInt).ToString();
		}

        // Unknown scene names are ignored silently and load nothing.
        if (!sceneValue.TryParseEnum(out scene)) { return; }

		var sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;
		sceneManager.LoadScene(scene, param.GetLoadParameter(scene), forceReload: forceReload);
	}

	// Webで指定するシーン名
	private enum WebViewSceneId
	{	
		/// <summary>
		/// Web page numbers; each name must match a Scene member for loadScene to succeed.
		/// </summary>
		MyPage = 1004,					// マイページ
		Friend = 1007,					// フレンド
		FriendSearch = 1008,			// フレンド検索
		Present = 1011,					// プレゼント
		PlayerInfo = 1012,				// ユーザー詳細
		OtherPlayersInfo = 1013,		// 他ユーザー詳細
		CommentLog = 1014,				// コメント一覧
		ProduceLesson = 1020,			// アピールタイズ
		GroupLesson = 1021,				// グループ練習
		SpecialLesson = 1022,			// 専用練習
		ItemProduceResult = 1027,		// アイテムプロデュース
		Map = 1031,						// ストーリーマップ
		BattleStage = 1040,				// パニック選択
		Gacha = 1055,					// ガシャ
		SongSelect = 1060,				// チャート選択
		Item = 1063,					// アイテム一覧
		Shop = 1064,					// ショップ選択
		PrizeShop = 1069,				// 景品交換
		BattleLog = 1079,				// バトルログ
		Episode = 1087,					// エピソード一覧
		PvpTop = 1112,					// Pvp
	}
}
