/*
 * Holds shared helpers for the group lesson scenes: reading the base card from the player session,
 * reading the partner list from the scene load parameter, and pricing a lesson from both.
 */
using System.Linq;

public class GroupLessonBase : SceneBase {

	/// <summary>
	/// 被IDをPlayerのセッションに保存しているのでそこからユーティリティで取ってくる
	/// </summary>
	protected NetworkModel.UserCard getBaseCard() {
		long id = Player.Instance.GetSession<long>(SessionKey.GroupLessonBase,
			0L, false);
		// Returns null when the session holds no id (default 0) or no owned card matches it.
		return Player.Instance.UserCardList.FirstOrDefault(c => c.userCardId == id);
	}

	/// <summary>
	/// 渡されたパラメータから持っているアイドルのリストを取ってくる
	/// </summary>
	protected NetworkModel.UserCard[] getPartners() {
		GroupLessonLoadParameter param = SceneManager.Instance.LoadParameter as GroupLessonLoadParameter;
		return param == null ? new NetworkModel.UserCard[0] : param.SelectedPartners;
	}

	protected int calculateCost(NetworkModel.UserCard baseCard, NetworkModel.UserCard[] partners) {
		if (baseCard == null || partners.Length == 0)
			return 0;

		// Example: a base card at level 10 with partners at levels 3 and 4 gives totalLv 20 and
		// averageLv 7 / 2 = 3 by integer division. At MoneyRate 1.0 the cost is (20 + 3) * 100 =
		// 2300.
		long totalLv = baseCard.level * partners.Length;
		long averageLv = partners.Select(c => c.level).Sum() / partners.Length;
		float rateMulti = ProduceCampaignMaster.GetByPK(ProduceCampaignMaster.Type.GroupLesson).MoneyRate;
		return (int)((totalLv + averageLv) * 100 * rateMulti);
	}
}
