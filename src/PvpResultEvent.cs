/*
 * Fills the second result page: player name, unit, leader icon, win mark, voltage and event point
 * changes, rank, and as many reward images as there are slots. Reward textures load through the
 * shared TaskQueue, and each callback activates and sizes its image. The tween whose finish raises
 * onFinish starts as the serialized one, is replaced by the rank highlight's when the class
 * changed, and then by the last shown reward's.
 */
using System.Linq;
using Donuts;
using Donuts.Tutorial;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベント結果パートのクラス
/// </summary>
public class PvpResultEvent : MonoBehaviour {

	//勝敗のアニメーションパーツ
	[SerializeField]
	private PvpResultMark result;

	//増減したボルテージ
	[SerializeField]
	private PvpResultBeforeAfter voltage;

	//増減したポイント
	[SerializeField]
	private PvpResultBeforeAfter point;

	//PvPランク
	[SerializeField] 
	UnityEngine.UI.Image rank;

	//表示するPvPランクの画像
	[SerializeField]
	private Sprite[] rankSprites;

	//ランクが変わった時にハイライトする画像
	[SerializeField]
	private Image rankUp;

	//報酬の画像
	[SerializeField]
	private RawImage[] rewards;

	//名称
	[SerializeField]
	private Text name;

	//ユニット名
	[SerializeField]
	private Text unitName;

	//レアリティのアイコンを表示するコンポーネント
	[SerializeField]
	CardIcon icon;

	//最後に表示するオブジェクトのTween（同期用）
	[SerializeField]
	private FrameTween lastTween;

    /// <summary>
    /// 表示用データを渡し初期化をする
    /// </summary>
    public void Initialize(TaskQueue task, PvpResultManager.Data data, System.Action onFinish)
	{
		//PvP評価を初期化
		var e = data.Result.userEventResult;
		name.text = Player.Instance.UserStatus.userName;
		unitName.text = Player.Instance.GetSession<NetworkModel.UserUnit>(SessionKey.LiveStageUnit).unitName;
		icon.SetData(CardMaster.GetByPK(data.Leader.cardId));
		result.SetData(data.MatchResult);
		voltage.SetData(e.rating, e.newRating);
		// The earlier total is derived: userEventPoint 500 with getUserEventPoint 40 shows 460
		// then 500.
		point.SetData(
			(e.userEventPoint - e.getUserEventPoint),
			e.userEventPoint
		);
		// The sprite comes from the class before the match, with ratingClass used directly as the
		// index into rankSprites.
		rank.sprite = rankSprites[e.ratingClass];
		// Any class change, up or down, turns on the highlight and makes its tween the one to wait
		// for.
		if (e.ratingClass != e.newRatingClass) {
			rankUp.enabled = true;
			lastTween = rankUp.GetComponent<FrameTween>();
		}

		//報酬リソースの読み込みとパネルの設定
		var useRewardCount = Mathf.Min(rewards.Length, data.Result.rewardEventAchieveList.Length);
		for (var i = 0; i < useRewardCount; i++) 
		{
			var rw = data.Result.rewardEventAchieveList[i];
			// Held in a per-iteration local because the load callback runs later.
			var outputReward = rewards [i];
			task.EnqueueLoadTexture(new RewardData(rw).CardOrIconFileName, (tex) => {
				outputReward.gameObject.SetActive(true);
				outputReward.texture = tex;
				// Keeps the texture's aspect ratio at a fixed width: width 110 and a 256x128
				// texture give height 55.
				var h = outputReward.rectTransform.sizeDelta.x * tex.height / tex.width;
				outputReward.rectTransform.SetSizeDeltaY(h);
			});
		}
		var offsetCount = useRewardCount - 1;
		// Moves the reward row 55 left per extra reward: 3 rewards shift it by -110, and none
		// shifts it by +55.
		rewards[0].transform.parent.AddPositionX(-55*offsetCount);
        // With no rewards offsetCount is -1, and the earlier tween is kept.
        if (offsetCount >= 0) {
            lastTween = rewards[offsetCount].GetComponent<FrameTween>();
        }

        // 最後の演出が終わったら通知する
        lastTween.OnShowFinish.AddListener(() =>
        {
            onFinish();
        });
    }
}
