/*
 * Queues texture loads for up to five reward icons and sizes each icon to its texture's aspect
 * ratio. It shifts the row left by the icon count and hooks onFinish to the show tween of the last
 * icon. Show starts every FrameTween among its children, and Hide reverses them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PerforMatchBattleResultReward : MonoBehaviour
{
	const int MaxRewardNum = 5; //表示できない報酬が来ても5行目以降は表示しない

	const int RewardPosX = 55; //報酬間のpixel

	private FrameTween[] tweens;

	[SerializeField]
	private RawImage[] rewards;

	[SerializeField]
	private FrameTween lastTween;

	public void Initialize(TaskQueue task, NetworkModel.EventReward[] res, System.Action onFinish)
	{
		if (res != null)
		{
			int i = 0;
			var count = 0;
			foreach (var r in res)
			{
				// i is shared by the callbacks and advances in load-completion order, so slots
				// fill 0, 1, 2 in the order textures finish loading.
				task.EnqueueLoadTexture(new RewardData(r).CardOrIconFileName, tex =>
				{
					rewards[i].gameObject.SetActive(true);
					rewards[i].texture = tex;
					var rect = rewards[i].rectTransform;
					// Keeps the width and scales the height: a width of 100 with a 200x300 texture
					// gives a height of 150.
					float h = rect.sizeDelta.x * tex.height / tex.width;
					rect.SetSizeDeltaY(h);
					i++;
				});
				count++;

				if (count >= MaxRewardNum)
					break;
			}
			// Index of the last shown icon: 7 rewards gives 4 and 3 rewards gives 2. An empty
			// array gives -1, which skips the shift and keeps the serialized lastTween.
			var index = res.Length > MaxRewardNum ? MaxRewardNum - 1 : res.Length - 1;
			if (0 <= index && index <= 4)
			{
				// Moves the row left 55 px per extra icon: 3 icons shift it by -110.
				rewards[0].transform.parent.AddPositionX(-RewardPosX * index);
				lastTween = rewards[index].GetComponent<FrameTween>();
			}
		}
		lastTween.OnShowFinish.AddListener(() =>
				{
					if(onFinish != null){ onFinish(); }
				});
	}

	public void Show()
	{
		gameObject.SetActive(true);
		tweens = GetComponentsInChildren<FrameTween>();
		tweens.ForEach(t => { if(t != null){ t.StartTween(); } });
	}

	public void Hide()
	{
		// Uses the tweens captured by Show, so Show must run first.
		tweens.ForEach(t => { if(t != null){ t.StartReverseTween(); } });
	}

}
