/*
 * The gacha/result response model: pulled cards, user status, bonus boxes and items.
 * GetCard.PreLoad finds the card's master row right away and queues loading its texture. BonusItem
 * builds its RewardData lazily and keeps it after the first read.
 */
using Donuts;
using Donuts.Datas;
using Donuts.Network;
using UnityEngine;

namespace NetworkModel
{
	public class ResGachaResult : BaseResponse
	{
		public static new string ApiName = "gacha/result";

		[Donuts.Datas.JsonField] public string cautionMessage { get; private set; }
		[Donuts.Datas.JsonField] public UserStatusForGachaResult userStatus { get; private set; }
		/// <summary>
		/// This holds a single Gacha, unlike the arrays in the other gacha responses.
		/// </summary>
		[Donuts.Datas.JsonField] public Gacha gacha { get; private set; }
		[Donuts.Datas.JsonField] public long chanceEndTime { get; private set; }
		[Donuts.Datas.JsonField] public bool isSale { get; private set; }
		[Donuts.Datas.JsonField] public GetCard[] getCardList { get; private set; }
		[Donuts.Datas.JsonField] public UserCard[] userCardList { get; private set; }
		[Donuts.Datas.JsonField] public UserCardPotential[] userCardPotential { get; private set; }
		[Donuts.Datas.JsonField] public UserItem[] userItemList { get; private set; }
		[Donuts.Datas.JsonField] public UserOrnament[] userOrnamentList { get; private set; }
		[Donuts.Datas.JsonField] public string popupMessage { get; private set; }
		[Donuts.Datas.JsonField] public BonusItem[] getItemList { get; private set; }
		[Donuts.Datas.JsonField] public BonusBoxInfo[] bonusBoxInfo { get; private set; }
		[Donuts.Datas.JsonField] public GetCard getResetTarget { get; private set; }
	}

	public class GetCard
	{
		[Donuts.Datas.JsonField] public long cardId { get; private set; }
		[Donuts.Datas.JsonField] public bool newFlg { get; private set; }
		[Donuts.Datas.JsonField] public long money { get; private set; }

		public CardMaster Master { get; private set; }
		public Texture2D Texture { get; private set; }

		/// <summary>
		/// Master is set at once, but Texture stays null until the task queue runs the queued load
		/// and its callback assigns the texture. Read Texture only after the queue has run.
		/// </summary>
		public void PreLoad(TaskQueue task)
		{
			Master = CardMaster.GetByPK(cardId);
			// Master is used right away, so the lookup must return a master for cardId.
			task.EnqueueLoadTexture(Master.GetCardFileName(), (tex) =>
			{
				Texture = tex;
			});
		}
	}

	public class UserStatusForGachaResult
	{
		[Donuts.Datas.JsonField] public long coin { get; private set; }
		[Donuts.Datas.JsonField] public CoinDetail coinDetail { get; private set; }
		[Donuts.Datas.JsonField] public long friendPoint { get; private set; }
		[Donuts.Datas.JsonField] public long cardNum { get; private set; }
		[Donuts.Datas.JsonField] public long money { get; private set; }
		[Donuts.Datas.JsonField] public long seventhPoint { get; private set; }
		[Donuts.Datas.JsonField] public long consumableEventPoint { get; private set; }
	}

	public class BonusBoxInfo
	{
		[Donuts.Datas.JsonField] public long stepNum { get; private set; }
		[Donuts.Datas.JsonField] public string message { get; private set; }
		[Donuts.Datas.JsonField] public BonusItem[] bonusList { get; private set; }
	}

	public class BonusItem
	{
		[Donuts.Datas.JsonField] public long itemType { get; private set; }
		[Donuts.Datas.JsonField] public long itemId { get; private set; }
		[Donuts.Datas.JsonField] public long itemNum { get; private set; }
		[Donuts.Datas.JsonField] public long type { get; private set; }
		[Donuts.Datas.JsonField] public bool isGet { get; private set; }
		[Donuts.Datas.JsonField] public bool isNew { get; private set; }
		[Donuts.Datas.JsonField] public string title { get; private set; }
		[Donuts.Datas.JsonField] public string message { get; private set; }
		/// <summary>
		/// money is also a field on GetCard and UserStatusForGachaResult.
		/// </summary>
		[Donuts.Datas.JsonField] public long money { get; private set; }

		private RewardData rewardData;

		/// <summary>
		/// The first read builds the value from itemType, itemId and itemNum, and later reads
		/// return that same instance.
		/// </summary>
		public RewardData RewardData
		{
			get
			{
				if (rewardData == null)
				{
					rewardData = new RewardData(itemType, itemId, itemNum);
				}
				return rewardData;
			}
		}
	}
}
