/*
 * Coordinates two button wave effects. PlayAnimation shows one wave and resets and replays the
 * other, PlayBothAnimation shows both, and the hide methods hide one or both. The waves report
 * back through FinishedAnimation. After two reports the counter resets and both waves play again,
 * which keeps the pair looping in step. Initialize must run first so that the waves hold this
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerforMatchButtonAnimationManager : MonoBehaviour
{
	public enum WaveType { Vertical, Horizontal }

	[SerializeField]
	private PerforMatchButtonWave verticalWave;
	[SerializeField]
	private PerforMatchButtonWave horizontalWave;

	private int cnt = 0; //終わり

	public void Initialize()
	{
		this.verticalWave.Initialize(this);
		this.horizontalWave.Initialize(this);
	}

	public void PlayAnimation(WaveType type)
	{
		// Resets the count so that earlier reports do not count toward the next pair.
		cnt = 0;

		if (type == WaveType.Vertical)
		{
			verticalWave.ShowAnimation();
			horizontalWave.ResetAnimation();
			horizontalWave.Play();
		}
		else
		{
			horizontalWave.ShowAnimation();
			verticalWave.ResetAnimation();
			this.verticalWave.Play();
		}
	}

	/// <summary>
	/// ボタン制御用
	/// </summary>
	public void PlayBothAnimation()
	{

		cnt = 0;

		verticalWave.ShowAnimation();
		this.horizontalWave.ShowAnimation();

	}


	public void HideBothAnimation()
	{

		verticalWave.HideAnimation();
		verticalWave.ResetAnimation();


		horizontalWave.HideAnimation();
		horizontalWave.ResetAnimation();

	}

	public void HideAnimation(WaveType type)
	{

		if (type == WaveType.Vertical)
		{
			verticalWave.HideAnimation();
		}
		else
		{
			horizontalWave.HideAnimation();
		}
	}


	public void FinishedAnimation()
	{
		// The second report after a reset triggers the replay of both waves.
		cnt++;
		if (cnt == 2)
		{
			cnt = 0;
			verticalWave.Play();
			horizontalWave.Play();
		}
	}

}
