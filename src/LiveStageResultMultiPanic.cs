/*
 * Event part for multi panic results: loads the venue image through the shared init task, lays out
 * the audience counter against its maximum, and starts the score, audience and satisfaction
 * count-ups once numberUpdateStartTween finishes showing.
 */
using Donuts.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LiveStageResultMultiPanic : LiveStageResultPart
{
	[SerializeField]
	private RawImage place;

	[SerializeField]
	private ImageString score;

	[SerializeField]
	private ImageString audience;

	[SerializeField]
	private ImageString audienceMaxNum;

	[SerializeField]
	private Transform audienceSlash;

	[SerializeField]
	private GameObject audienceFull;

	[SerializeField]
	private LiveStageResultNumberAnimation satisfaction;

	[SerializeField]
	private FrameTween numberUpdateStartTween;

	[SerializeField]
	private LiveStageResultIngStatusPanel ingPanel;

	public override void Initialize(LiveStageResultManager.Data data, Action onFinish)
	{
		// Falls back to place id 1 when the session holds none.
		int placeId = SingletonBase<Player>.Instance.GetSession<int>(SessionKey.LiveStagePlaceId, 1, false);
		string fileName = ExlivePanicRuleMaster.GetByPK(placeId).ResultNamePath;
		data.Task.EnqueueLoadTexture(fileName, delegate(Texture2D tex)
		{
			this.place.texture = tex;
			this.place.SetNativeSize();
		});
		NetworkModel.MultiPanicInfo info = data.Result.multiPanicInfo;
		this.score.Initialize(ImageString.Type.LiveStageScoreBlue);
		this.score.SetText(0);
		this.audienceMaxNum.Initialize(ImageString.Type.LiveStageScore30);
		this.audienceMaxNum.SetText(info.audienceMaxNum);
		// Moves the slash and audience digits left by one Width per digit of the maximum; e.g. a
		// maximum of 120 shifts them by three widths.
		float shift = -this.audienceMaxNum.Width * (float)info.audienceMaxNum.ToString().Length;
		this.audienceSlash.AddPositionX(shift);
		this.audience.transform.AddPositionX(shift);
		this.audience.Initialize(ImageString.Type.LiveStageScore30);
		this.audience.SetText(0);
		// The full badge sits further left by the width of the final audience number's digits and
		// is shown only when the audience reached the maximum.
		this.audienceFull.transform.AddPositionX(shift - this.audience.Width * (float)info.audienceNum.ToString().Length);
		this.audienceFull.SetActive(info.audienceNum == info.audienceMaxNum);
		this.numberUpdateStartTween.OnShowFinish.AddListener(delegate
		{
			// Only the score count-up is given onFinish, so the part reports completion when that
			// animation ends.
			this.score.StartNumberAnimation(20, 0, (int)info.score, onFinish);
			this.audience.StartNumberAnimation(20, 0, (int)info.audienceNum, null);
			this.satisfaction.StartAnimation(20, 0, (int)info.satisfactoryRate);
		});
	}
}
