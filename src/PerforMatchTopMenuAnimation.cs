/*
 * Animates the menu opening and closing with iTween chains linked by oncomplete callbacks.
 * Initialize records the menu's start position and each panel button's layout position, and reset
 * collapses everything to the closed state the show chain starts from. Showing runs
 * PlayShowAnimation, animateSwitchMenuToClose, animateMovePanelButtons and showFinished in turn,
 * then spins the backgrounds until the next reset. Hiding runs PlayHideAnimation, then
 * hideFinished. InputBlocker is blocked at the start of each chain and released only at its last
 * step, so that step must be reached for input to return.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PerforMatchTopMenuAnimation
/// メニュー画面のアニメーション
/// </summary>
public class PerforMatchTopMenuAnimation : MonoBehaviour
{
	const float FadeTime = 0.2f;
	const float MoveTime = 0.1f;
	const float PanelBttonMoveTime = 0.1f;
	const float MenuShrinkingTime = 0.1f;
	const float PanelButtonScaleTime = 0.4f;

	/// <summary>
	/// Degrees added per rotation step. Because WaitForSeconds resumes on a later frame, a step
	/// comes at most once per frame.
	/// </summary>
	const float AngleDiffParam = 0.4f;
	const float MaxAngleDiff = 360f;
	const float WaitRotateTime = 0.01f;

	[SerializeField] Transform menu;			//上下に跳ねるメニュー
	[SerializeField] Transform close;			//閉じるボタン
	[SerializeField] Image[] backGrounds;		//背景の回転する奴
	[SerializeField] CanvasRenderer fadeCover;	//全体を覆っているやつ
	[SerializeField] CanvasRenderer[] panelRenderers;	//パネルボタンのレンダラー

	Vector3 menuInitPos;
	Vector3[] panelButtonsEndPos;

	public void Initialize()
	{
		// Must run before any animation: the show chain moves buttons by these recorded positions,
		// and reset needs menuInitPos.
		panelButtonsEndPos = new Vector3[panelRenderers.Length];
		menuInitPos = menu.localPosition;
		for (int i = 0; i < panelRenderers.Length; i++)
		{
			panelButtonsEndPos[i] = panelRenderers[i].transform.localPosition;
		}
		reset();
	}

	void reset()
	{
		// Also stops the endless background rotation coroutine and any pending waits.
		StopAllCoroutines();
		fadeCover.SetAlpha(0f);
		backGrounds.ForEach((b) =>
		{
			b.gameObject.SetActive(false);
			b.canvasRenderer.SetAlpha(0f);
			b.transform.rotation = Quaternion.identity;
		});
		panelRenderers.ForEach((p) =>
		{
			p.SetAlpha(0f);
			p.transform.SetLocalScale(0f, 0f, 0f);
			// Buttons start invisible, at scale zero, at the local origin, and the show chain
			// grows them back out.
			p.transform.SetLocalPosition(0, 0);
		});
		close.SetLocalScale(0, 0, 0);
		menu.SetLocalScale(1f, 1f, 1f);
		menu.SetLocalPosition(menuInitPos.x, menuInitPos.y);
	}

	public void PlayShowAnimation()
	{
		InputBlocker.Instance.Block();
		CanvasRendererFadeConfig config = new CanvasRendererFadeConfig(0f, 1f, FadeTime, this);
		fadeCover.FadeAlpha(config);
		// The menu moves to the world origin in 0.1s while shrinking by half.
		// animateSwitchMenuToClose is then called by name through oncomplete, so renaming it
		// breaks the chain without an error.
		iTween.MoveTo(menu.gameObject, iTween.Hash("position", Vector3.zero, "time", MoveTime, "oncomplete", "animateSwitchMenuToClose", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
		iTween.ScaleAdd(menu.gameObject, iTween.Hash("x", -0.5f, "y", -0.5f, "time", MenuShrinkingTime, "easetype", iTween.EaseType.linear));
	}

	void animateSwitchMenuToClose()
	{
		iTween.ScaleTo(menu.gameObject, iTween.Hash("scale", Vector3.zero, "time", MenuShrinkingTime, "easetype", iTween.EaseType.linear));
		// The close button grows after a 0.1s delay, once the menu has shrunk to zero. Input stays
		// blocked for about 0.8s overall: 0.1 move, 0.1 delay and 0.1 scale, then the 0.5 wait
		// below.
		iTween.ScaleTo(close.gameObject, iTween.Hash("scale", Vector3.one, "time", PanelBttonMoveTime, "delay", MenuShrinkingTime, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "animateMovePanelButtons", "oncompletetarget", gameObject));
	}

	void animateMovePanelButtons()
	{
        CanvasRendererFadeConfig panelConfig = new CanvasRendererFadeConfig(0f, 1f, FadeTime, this);
		for (int i = 0; i < panelRenderers.Length; i++)
		{
            panelRenderers[i].FadeAlpha(panelConfig);
            // Offsets each button by its recorded layout position from the origin where reset left
            // it.
            iTween.MoveAdd(panelRenderers[i].gameObject, iTween.Hash("amount", panelButtonsEndPos[i], "time", PanelBttonMoveTime, "easetype", iTween.EaseType.linear));
			iTween.ScaleAdd(panelRenderers[i].gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", PanelBttonMoveTime, "easetype", iTween.EaseType.linear));
			iTween.ScaleTo(panelRenderers[i].gameObject, iTween.Hash("scale", Vector3.one, "time", PanelButtonScaleTime, "delay", PanelBttonMoveTime, "easetype", iTween.EaseType.easeOutBack));
		}
        // The 0.5s wait covers the 0.1s move plus the 0.4s bounce that starts after it.
        StartCoroutine(GameUtility.WaitSeconds(showFinished, 0.5f));
	}

	void showFinished()
	{
		CanvasRendererFadeConfig config = new CanvasRendererFadeConfig(0f, 1f, FadeTime, this);
		backGrounds.ForEach((b) =>
		{
			b.gameObject.SetActive(true);
			b.canvasRenderer.FadeAlpha(config);
		});
		StartCoroutine(rotateBackGrounds());
		InputBlocker.Instance.Release();
	}

	IEnumerator rotateBackGrounds()
	{
		float angleDiff = 0;
		while (true)
		{
			// The two backgrounds turn in opposite directions, so at least two entries are
			// required.
			backGrounds[0].transform.rotation = Quaternion.AngleAxis(angleDiff, Vector3.back);
			backGrounds[1].transform.rotation = Quaternion.AngleAxis(angleDiff, Vector3.forward);
			angleDiff += AngleDiffParam;
			// Wraps after about 901 steps (0.4 × 901 = 360.4).
			if (angleDiff > MaxAngleDiff) { angleDiff = 0f;}
			yield return new WaitForSeconds(WaitRotateTime);
		}
	}

	public void PlayHideAnimation(Action callback = null)
	{
		InputBlocker.Instance.Block();

		CanvasRendererFadeConfig panelConfig = new CanvasRendererFadeConfig(1f, 0f, FadeTime, this);

		for (int i = 0; i < panelRenderers.Length; i++)
		{
			int index = i;
			// Fading runs from 0.4s to 0.6s, alongside the final shrink toward zero scale.
			StartCoroutine(GameUtility.WaitSeconds(() =>
			{
				panelRenderers[index].FadeAlpha(panelConfig);
			},PanelButtonScaleTime));
			iTween.ScaleAdd(panelRenderers[i].gameObject, iTween.Hash("x", -0.5f, "y", -0.5f, "time", MoveTime, "easetype", iTween.EaseType.easeInBack));
			iTween.MoveTo(panelRenderers[i].gameObject, iTween.Hash("position", close.transform.position,"time",MoveTime,"delay",PanelBttonMoveTime,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(panelRenderers[i].gameObject, iTween.Hash("scale", Vector3.zero, "time", PanelButtonScaleTime, "delay", FadeTime, "easetype", iTween.EaseType.linear));
		}

		CanvasRendererFadeConfig backConfig = new CanvasRendererFadeConfig(1f, 0f, FadeTime, this);
		backGrounds.ForEach((b) =>
		{
			b.canvasRenderer.FadeAlpha(backConfig);
		});

		// Starts at 0.4s and ends at 0.5s, then calls hideFinished with callback; the buttons
		// finish fading during the cover fade.
		iTween.ScaleTo(close.gameObject, iTween.Hash("scale",Vector3.zero,"time",MoveTime,"delay",PanelButtonScaleTime,"easetype",iTween.EaseType.easeInBack,"oncomplete","hideFinished","oncompletetarget",gameObject,"oncompleteparams",callback));
	}

	void hideFinished(Action callback)
	{
        CanvasRendererFadeConfig config = new CanvasRendererFadeConfig(1f, 0f, FadeTime, this,() => 
        {
            // reset runs only after the cover has faded out, so the collapse and the stopped
            // rotation are never seen. The callback runs last, after input has been released.
            reset();
            InputBlocker.Instance.Release();
            if (callback != null)
            {
                callback();
            }
        });
        fadeCover.FadeAlpha(config);
	}

}
