/*
 * The gacha/main response model and its nested types: box state, the purchase options for each
 * gacha, condition info and user points. GachaDetail turns its numeric paymentType into a payment
 * key, an exec type and a destination scene, each of which is chosen from that one value.
 * ConditionalGachaInfo checks whether two conditions are equal using their type and id only.
 */
using Donuts.Datas;
using Donuts.Network;
using UnityEngine;

namespace NetworkModel
{
	public class ResGachaMain : BaseResponse
	{
		public static new string ApiName = "gacha/main";

		[Donuts.Datas.JsonField] public string cautionMessage { get; private set; }
		[Donuts.Datas.JsonField] public UserStatusForGachaMain userStatus { get; private set; }
		[Donuts.Datas.JsonField] public Gacha[] gachaList { get; private set; }
		[Donuts.Datas.JsonField] public long chanceEndTime { get; private set; }
		[Donuts.Datas.JsonField] public bool isSale { get; private set; }
	}

	public class EventBoxDetail
	{
		[Donuts.Datas.JsonField] public long boxNum { get; private set; }
		[Donuts.Datas.JsonField] public long boxMaxNum { get; private set; }
		[Donuts.Datas.JsonField] public long loopNum { get; private set; }
		[Donuts.Datas.JsonField] public bool canReset { get; private set; }
		[Donuts.Datas.JsonField] public RewardItem resetTargetItem { get; private set; }

	}

	public class GachaDetail
	{
		[Donuts.Datas.JsonField] public long gachaId { get; private set; }
		[Donuts.Datas.JsonField] public string gachaName { get; private set; }
		[Donuts.Datas.JsonField] public long paymentType { get; private set; }
		[Donuts.Datas.JsonField] public long usePoint { get; private set; }
		[Donuts.Datas.JsonField] public long ticketItemId { get; private set; }
		[Donuts.Datas.JsonField] public long continueNum { get; private set; }
		[Donuts.Datas.JsonField] public string buttonText { get; private set; }
		[Donuts.Datas.JsonField] public string decoPath { get; private set; }

		[Donuts.Datas.JsonField] public bool available { get; private set; }

		public static string DefaultTicketKey = "Ticket26";
		public static string LiveJackPaymentKey = "Ticket58";

		public string PaymentKey
		{
			get
			{
				// paymentType goes through int into the PaymentType enum. A value with no named
				// member gives its number as the key.
				var type = (PaymentType)(int)paymentType;
				var key = type.ToString();
				// Only Ticket and EventTicket append the ticket item id. For example, a Ticket
				// with ticketItemId 26 gives "Ticket26", the same form as DefaultTicketKey.
				if (type == PaymentType.Ticket || type == PaymentType.EventTicket)
					key += ticketItemId;
				return key;
			}
		}

		public GachaExecType ExecType
		{
			// A paymentType of 9 selects EventBox, and every other value selects Normal.
			get { return (int)paymentType == 9 ? GachaExecType.EventBox : GachaExecType.Normal; }
		}

		public Scene GetDestinationScene()
		{
			var paymentType = (PaymentType)(int)this.paymentType;
			// Only FriendPoint and EventPoint have their own scenes. Every other payment type,
			// Ticket included, goes to SeventhAudition.
			switch (paymentType)
			{
				case PaymentType.FriendPoint:
					return Scene.ScoutCaravan;
				case PaymentType.EventPoint:
					return Scene.GachaResult;
				default:
					return Scene.SeventhAudition;
			}
		}

		/// <summary>
		/// This value is client-only and is not a JsonField. It starts at 0 and is set by callers.
		/// </summary>
		public long CurrentNum { get; set; } = 0;
	}

	public class ConditionalGachaInfo
	{
		[Donuts.Datas.JsonField] public long conditionId { get; private set; }
		[Donuts.Datas.JsonField] public string caution { get; private set; }

		[Donuts.Datas.JsonField] public long conditionType { get; private set; }

		[Donuts.Datas.JsonField] public long[] cardIds { get; private set; }

		public bool IsSame(ConditionalGachaInfo info)
		{
			// Returns false for null. caution and cardIds are not compared, so two conditions with
			// the same type and id count as equal even if their card lists differ.
			return info != null && conditionType == info.conditionType && conditionId == info.conditionId;
		}
	}

	public class UserStatusForGachaMain
	{
		[Donuts.Datas.JsonField] public long friendPoint { get; private set; }
		[Donuts.Datas.JsonField] public long consumableEventPoint { get; private set; }
	}
}
