using System;
using UnityEngine;

/// <summary>
/// Base for each stage of the team battle animation. Initialize queues what a stage needs, Play
/// starts it; a stage hands over to the following one with onNext (the two may overlap) and ends
/// with onFinish. Skip ends a stage at once and passes the skip on.
/// </summary>
public abstract class PerforMatchBattlePhase : MonoBehaviour
{
	/// <summary>Raised once, when the following stage should start.</summary>
	public Action Next;

	/// <summary>Raised once, when this stage has ended.</summary>
	public Action Finish;

	/// <summary>Raised when this stage was skipped.</summary>
	public Action OnSkip;

	[SerializeField]
	protected PerforMatchBattleAnimationManager manager;

	private bool didNext;
	private bool didFinish;

	public abstract void Initialize(TaskQueue queue);

	public abstract void Play();

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			onTouch();
		}
	}

	protected virtual void onTouch()
	{
	}

	protected void onNext()
	{
		if (didNext)
		{
			return;
		}
		didNext = true;
		if (Next != null)
		{
			Next();
		}
	}

	protected void onFinish()
	{
		if (didFinish)
		{
			return;
		}
		didFinish = true;
		destroyAnimations();
		if (Finish != null)
		{
			Finish();
		}
	}

	public virtual void Skip()
	{
		// A skipped stage hands over through OnSkip only; late animation events raise nothing.
		didNext = didFinish = true;
		destroyAnimations();
		if (OnSkip != null)
		{
			OnSkip();
		}
	}

	/// <summary>
	/// Stops what the stage still has running; stages also remove their animation objects.
	/// </summary>
	protected virtual void destroyAnimations()
	{
		StopAllCoroutines();
	}
}
