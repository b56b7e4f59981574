/*
 * Shows a message in a frame above a target UI element, then after showTime fades it out and
 * deactivates the frame. Each Show stops this component's running coroutines and resets alpha, so
 * a repeated call restarts the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAlert : MonoBehaviour
{

	[SerializeField]
	float frameMargin;

	[SerializeField]
	float fadeDuration;

	[SerializeField]
	float posYMargin;

	[SerializeField]
	float posXMargin;

	[SerializeField]
	float showTime;

	[SerializeField]
	Text warningText;

	[SerializeField]
	RectTransform frameRectTrans;

	[SerializeField]
	CanvasRenderer[] renders;

	float rootCanvasWidth;

	CanvasRendererFadeConfig fadeConfig;

	//===================================================================

	void Awake()
	{
		// The canvas width is read once here and later keeps the frame inside the screen
		// horizontally.
		rootCanvasWidth = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect.width;
		fadeConfig = new CanvasRendererFadeConfig(
			1.0f,
			0.0f,
			fadeDuration
			, this,
			() =>
			{
				frameRectTrans.gameObject.SetActive(false);
			});
	}

	/// <summary>
	/// メッセージ,ターゲットを指定して警告表示
	/// </summary>
	/// <param name="messageId">Message.</param>
	/// <param name="target">Target.</param>
	public void Show(MessageID messageId, Transform target)
	{
		Show(MessageManager.GetMessage(messageId), target);
	}
	public void Show(string message, Transform target)
	{
		StopAllCoroutines();
		frameRectTrans.gameObject.SetActive(true);

		//文章差し替え
		warningText.text = message;

		// The position is moved to the target's rect centre whatever its pivot: a pivot x of 0
		// with a width of 200 adds 100.
		var rectTrans = target.GetComponent<RectTransform>();
		//ターゲット中心のワールド座標を設定
		var pos = new Vector2(target.position.x + (0.5f - rectTrans.pivot.x) * rectTrans.rect.width,
			target.position.y + (0.5f - rectTrans.pivot.y) * rectTrans.rect.height);
		// Example: canvas width 640, frame width 300 and posXMargin 10 give an xLimit of 160, so
		// the centre x is clamped to ±160.
		var xLimit = (rootCanvasWidth - frameRectTrans.rect.width) / 2.0f - posXMargin;
		//左右方向にはみ出さないように設定
		pos.x = Mathf.Clamp(pos.x, -xLimit, xLimit);
		// Lifts the frame to the target's top edge plus posYMargin.
		pos.y += (rectTrans.rect.height / 2.0f + posYMargin);
		frameRectTrans.position = pos;
		frameRectTrans.SetAsLastSibling();

		//フェードアウト中に再度押下された場合に表示を修正するためにRendererのα値をコピーせずに再セット
		renders.ForEach(r => r.SetAlpha(1.0f));

		StartCoroutine(GameUtility.WaitSeconds(() =>
		{
			renders.ForEach(r => r.FadeAlpha(fadeConfig));
		}, showTime));
	}
}
