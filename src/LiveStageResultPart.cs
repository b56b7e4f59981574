/*
 * Base for result screen parts; Initialize does nothing unless overridden.
 */
using System;

public class LiveStageResultPart : TweenAnimationResultPart
{
	public virtual void Initialize(LiveStageResultManager.Data data, Action onFinish)
	{
	}
}
