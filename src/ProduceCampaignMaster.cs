using System.Linq;
using UnityEngine;

/// <summary>
/// ProduceCampaignMaster
/// </summary>
public class ProduceCampaignMaster : MasterBase<ProduceCampaignMaster>
{
	public enum Type
	{
		GroupLesson = 1,    // グループレッスン
		SpecialLesson = 2,  // 特別レッスン
		ItemProduce = 3,    // アイテムプロデュース
		Sell = 4,			// 売る
	}

	public int Id { get; private set; }
	public string BannerFileName { get; private set; }
	public string Attention { get; private set; }
	public float EffectRate { get; private set; }
	public float MoneyRate { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static ProduceCampaignMaster GetByPK(Type type)
	{
		// The enum value is the row Id, so GroupLesson finds Id 1; a campaign with no row returns
		// null.
		return MasterBase<ProduceCampaignMaster>.Load().FirstOrDefault(d => d.Id == (int)type);
	}
}
