/*
 * Models the prizeshop/main reply: a list of PrizeCategory tabs, each holding its PrizeItem
 * entries, plus a player status with the points used for trading. PrizeCategory plugs into the
 * TabListMenuData base by overriding MenuPath.
 */
using Donuts.Datas;
using Donuts.Network;
using UnityEngine;

namespace NetworkModel
{
	/// <summary>
	/// プライズショップ：メインリスト
	/// </summary>
	public class ResPrizeShopMain : BaseResponse
	{
		// APIのURL定義
		public static string ApiName = "prizeshop/main";
		[JsonField]
		public PrizeCategory[] prizeCategoryList { get;private set; } // カテゴリー毎のリスト
		[JsonField]
		public UserStatusForPrizeShopMain userStatus { get;private set; } // ユーザーのステータス


	}

	/// <summary>
	/// プライズカテゴリリスト
	/// </summary>
	public class PrizeCategory : TabListMenuData
	{

		[JsonField]
		public long prizeCategory { get;private set; } // プライズカテゴリID
		[JsonField]
		public string menuButtonPath { get;private set; } // メニューボタンパス
		[JsonField]
		public PrizeItem[] prizeItemList { get;private set; } // プライズアイテムのリスト
		
		/// <summary>
		/// Exposes the response's menuButtonPath through the base class's MenuPath. Code working on
		/// TabListMenuData therefore gets the button path without knowing this type.
		/// </summary>
		public override string MenuPath
		{
			get { return menuButtonPath; }
		}
	}


	/// <summary>
	/// プライズ商品情報
	/// </summary>
	public class PrizeItem
	{
		[JsonField]
		public long shopPrizeId { get;private set; }  // 販売プライズID
		[JsonField]
		public long supplyCount { get;private set; }  // 販売在庫数
		[JsonField]
		public long tradeTimeLimit { get;private set; }  // 購入期限
	}

	/// <summary>
	/// プライズショップ：ユーザー情報
	/// </summary>
	public class UserStatusForPrizeShopMain
	{
		[JsonField]
		public long nextLvExp { get;private set; }  // 次レベルまでの経験値
		[JsonField]
		public long friendPoint { get;private set; }  // フレンドポイント
		[JsonField]
		public long seventhPoint { get;private set; }  // 7thポイント
		[JsonField]
		public long consumableEventPoint { get;private set; }  // 消費イベントポイント
	}
}
