/*
 * Plays the bonus-time sprite animation. Show blocks input, activates the sprite and replays it.
 * The finish callback installed by Initialize runs onFinish, releases input and hides the sprite,
 * so Initialize must be called before Show.
 */
using UnityEngine;

public class PerforMatchBattleResultPointUpTime : MonoBehaviour
{
	[SerializeField]
	private SsSprite ssPointUpTime;

		
	public void Initialize(System.Action onFinish)
	{
		this.ssPointUpTime.AnimationFinished = (a) =>
		{
			onFinish.Invoke();
			InputBlocker.Instance.Release();
			this.ssPointUpTime.gameObject.SetActive(false);
		};
	}

	public void Show()
	{
		InputBlocker.Instance.Block();
		this.ssPointUpTime.gameObject.SetActive(true);
		GameUtility.Replay(ssPointUpTime);

		SoundManager.Instance.PlaySE(SE.ItemProduceGetSkill);
	}

	public void Hide()
	{
		this.ssPointUpTime.gameObject.SetActive(false);
	}


}
