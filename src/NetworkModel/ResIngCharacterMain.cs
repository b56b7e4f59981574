/*
 * The ing/character/main response model, which extends ResIngBase, and the IngStatus level summary
 * that the home and training responses also use.
 */
using Donuts.Datas;
using UnityEngine;

namespace NetworkModel
{
	public class ResIngCharacterMain : ResIngBase
	{
		public static new string ApiName = "ing/character/main";

		[Donuts.Datas.JsonField] public IngCharacter character { get; private set; }
		[Donuts.Datas.JsonField] public IngStatus ing { get; private set; }
		[Donuts.Datas.JsonField] public OrnamentLimitInfomarion[] ornamentList { get; private set; }
		[Donuts.Datas.JsonField] public Training[] trainingList { get; private set; }
		[Donuts.Datas.JsonField] public bool isNewMail { get; private set; }
	}

	public class IngStatus
	{
		[Donuts.Datas.JsonField] public long ingTotalLevel { get; private set; }
		[Donuts.Datas.JsonField] public bool isLevelMax { get; private set; }
		/// <summary>
		/// A float rate, unlike the long-valued fields around it.
		/// </summary>
		[Donuts.Datas.JsonField] public float nextLevelRate { get; private set; }
		[Donuts.Datas.JsonField] public RewardItem[] nextRewardList { get; private set; }
	}
}
