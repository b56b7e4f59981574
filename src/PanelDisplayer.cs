/*
 * Slides or scales a target panel along one axis while fading the alpha of every CanvasRenderer
 * beneath it. Initialize records the target's local position and scale as resting values, and must
 * run before any show, hide or expand call. showPanel starts the panel offset by DiffPos and eases
 * it back to rest while fading in. hidePanel eases from the current spot by DiffPos while fading
 * out, then deactivates the target. Each call first stops running coroutines, so a new animation
 * cancels the one in progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelDisplayer : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical
	}

	public bool IsShowed{ get; private set; }

	GameObject target;
	public CanvasRenderer[] CanvasRenderers
	{
		get
		{
			// Renderers are gathered once, including inactive ones, so children added later are
			// not picked up.
			if(canvasRenderers == null){
				canvasRenderers = target.GetComponentsInChildren<CanvasRenderer>(true);
			}
			return canvasRenderers;
		}
	}
	Vector3 targetDefaultPos;
	Vector2 targetDefaultScale;
	CanvasRenderer[] canvasRenderers;
	[SerializeField] Direction direction;

	public virtual void Initialize(GameObject target)
	{
		IsShowed = false;
		this.target = target;
		targetDefaultPos = target.transform.localPosition;
		targetDefaultScale = target.transform.localScale;
	}

	public virtual void Initialize()
	{
		Initialize (gameObject);
	}

	protected void showPanel(float DiffPos, float moveTime, System.Action callback = null)
	{
		StopAllCoroutines ();
		IsShowed = true;
		target.SetActive(true);
		var targetDefaultValue = getDefaultPosXorY();
		if(direction == Direction.Horizontal){
			target.transform.SetLocalPositionX(targetDefaultValue + DiffPos);
		}else{
			target.transform.SetLocalPositionY(targetDefaultValue + DiffPos);
		}
		CanvasRenderers.ForEach(r => r.SetAlpha(0));
		// For example, a resting x of 100 and a DiffPos of 50 put the panel at 150, then ease it
		// back to 100.
		StartCoroutine(move(targetDefaultValue + DiffPos, targetDefaultValue, moveTime, () =>{
			if(callback != null)callback();
		}));
	}

	protected void hidePanel(float DiffPos, float moveTime, System.Action callback = null)
	{
		StopAllCoroutines();
		IsShowed = false;
		var defaultValue = 0f;
		if(direction == Direction.Horizontal){
			var pos = target.transform.localPosition;
			defaultValue = pos.x;
			target.transform.SetLocalPositionX(defaultValue);
		}else{
			defaultValue = target.transform.localPosition.y;
			target.transform.SetLocalPositionY(defaultValue);
		}
		// An already inactive target skips the animation: its renderers go transparent and the
		// callback fires at once.
		if(!target.activeSelf)
		{
			CanvasRenderers.ForEach(r => r.SetAlpha(0));
			if(callback != null)callback();
			return;
		}
		CanvasRenderers.ForEach(r => r.SetAlpha(1));
		StartCoroutine(move(defaultValue, defaultValue + DiffPos, moveTime, () =>{
			target.SetActive(false);
			if(callback != null)callback();
		}));
	}

	IEnumerator move(float from, float to, float time, System.Action callback = null)
	{
		yield return StartCoroutine(GameUtility.Easing(time, v =>{
			if(direction == Direction.Horizontal){
				target.transform.SetLocalPositionX(Mathf.Lerp(from, to, v));
			}else{
				target.transform.SetLocalPositionY(Mathf.Lerp(from, to, v));
			}
			// Alpha follows the easing progress v while showing and 1 - v while hiding.
			var dir = IsShowed ? v : 1 - v;
			CanvasRenderers.ForEach(r => r.SetAlpha(dir));

		}));
		if(callback != null)callback();
	}

	protected void expandPanel(float diffScale, float expandTime, System.Action callback = null)
	{
		StopAllCoroutines();
		IsShowed = true;
		target.SetActive(true);
		var defaultScale = getDefaultScaleXorY();
		// For example, a resting scale of 1 and a diffScale of 0.2 grow the chosen axis from 0.8
		// to 1.
		var startScale = defaultScale - diffScale;
		System.Action<float> move = v =>
		{
			var sc = Mathf.Lerp(startScale, defaultScale, v);
			if(direction == Direction.Horizontal){
				target.transform.SetLocalScaleX(sc);
			}else{
				target.transform.SetLocalScaleY(sc);
			}
			var dir = IsShowed ? v : 1 - v;
			CanvasRenderers.ForEach(r => r.SetAlpha(dir));
		};
		StartCoroutine(GameUtility.Easing(expandTime, move, callback));
	}

	float getDefaultPosXorY()
	{
		return direction == Direction.Horizontal ? targetDefaultPos.x : targetDefaultPos.y;
	}

	float getDefaultScaleXorY()
	{
		return direction == Direction.Horizontal ? targetDefaultScale.x : targetDefaultScale.y;
	}
}
