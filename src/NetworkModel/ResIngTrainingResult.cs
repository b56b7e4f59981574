/*
 * The ing/training/result response model returns status entries, reward popups, a level-up flag
 * and the user's ornaments.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class ResIngTrainingResult : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/training/result";

		/// <summary>
		/// This is an array, so a single result can carry several status entries.
		/// </summary>
		[Donuts.Datas.JsonField] public IngStatusForTrainingResult[] ingStatusForTrainingResultList { get; private set; }
		[Donuts.Datas.JsonField] public RewardPopupData[] rewardPopupList { get; private set; }
		[Donuts.Datas.JsonField] public bool isIngLevelUp { get; private set; }
		[Donuts.Datas.JsonField] public UserOrnament[] userOrnamentList { get; private set; }
	}

	public class IngStatusForTrainingResult
	{
		[Donuts.Datas.JsonField] public long ingLevel { get; private set; }
		[Donuts.Datas.JsonField] public long ingPoint { get; private set; }
		[Donuts.Datas.JsonField] public long tension { get; private set; }
	}
}
