/*
 * Plays full-screen effects on this object's RawImage (flashes, fades, slides and shakes), tints
 * with a separate filter Image, and cross-fades textures between two other images. Callback is a
 * one-shot event. Most effects fire it right after starting, while the slides fire it when their
 * iTween move completes. StopPrevious cancels running coroutines, tweens and the filter, and drops
 * any pending callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScreenEffecter : MonoBehaviour {
	public const float FlashDuration = 0.2f;
	public const float FadeDuration = 1.2f;
	public const float FilterAlpha = 0.4f;
	public const int ShakeFrameCount = 20;

	/// <summary>
	/// Handlers are removed each time onFinish runs, so one must be added again for every effect.
	/// </summary>
	public event System.Action Callback;

	[SerializeField] Image filter;
	RawImage screenImage;

	Transform shakeTransform;

	void Awake ()
	{
		screenImage = GetComponent<RawImage>();
	}

	/// <summary>
	/// Flashs the red.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void FlashRed( float duration = FlashDuration )
	{
		Flash( Color.red, duration );
	}

	/// <summary>
	/// Flashs the yellow.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void FlashYellow( float duration = FlashDuration )
	{
		Flash( Color.yellow, duration );
	}

	/// <summary>
	/// Flashs the white.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void FlashWhite( float duration = FlashDuration )
	{
		Flash( Color.white, duration );
	}

	/// <summary>
	/// Flashs the color.
	/// </summary>
	/// <param name="color">Color.</param>
	/// <param name="duration">Duration.</param>
	public void Flash( Color color, float duration = FlashDuration )
	{
		Show();
		screenImage.color = color;
		var _fadeConfig = new CanvasRendererFadeConfig(
            1f,
            0f,
            duration,
            this );
		// The fade is only started here; onFinish runs immediately, before the flash has faded.
		screenImage.canvasRenderer.FadeAlpha( _fadeConfig );

		onFinish();
	}

	/// <summary>
	///     指定した transform を揺らす演出をする
	/// </summary>
	/// <param name="transform">元の transform</param>
	/// <param name="frameCount">継続したいフレーム数</param>
	public void Shake( Transform transform, int frameCount = ShakeFrameCount )
	{
		shakeTransform = transform;
		StartCoroutine( shake( shakeTransform, frameCount ) );
		// The overlay is hidden and the callback fired at once, while the coroutine keeps shaking
		// for frameCount frames.
		Hide();
		onFinish();
	}

	private IEnumerator shake( Transform transform, int frameCount )
	{
		var _frame = 0;
		while( _frame < frameCount ) {
			// Random.value lies in [0,1], so each frame the offset is X in [-20,0] and Y in
			// [0,20].
			var _shakeX = -( Random.value * ShakeFrameCount );
			var _shakeY = Random.value * ShakeFrameCount;
			transform.SetLocalPosition( _shakeX, _shakeY );
			yield return null;
			_frame++;
		}
		transform.position = Vector3.zero;
	}

	/// <summary>
	///     クロスフェードアニメーション
	/// </summary>
	/// <param name="image">Image.</param>
	/// <param name="fadeImage">Fade image.</param>
	/// <param name="texture">Texture.</param>
	public void CrossFade( RawImage image, RawImage fadeImage, Texture texture )
	{
		//おなじ画像ならフェードさせない
		if( image.texture == texture ) {
			onFinish();
			return;
		}

		// The old texture moves to fadeImage, which fades out over FadeDuration while image
		// already shows the new texture.
		fadeImage.texture = image.texture;
		fadeImage.SetNativeSize();
		var _fadeConfig = new CanvasRendererFadeConfig(
            1f,
            0f,
            FadeDuration,
            fadeImage );
		fadeImage.canvasRenderer.FadeAlpha( _fadeConfig );
		image.texture = texture;

		onFinish();
	}

	/// <summary>
	/// Slides the in.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void SlideIn( float duration = FadeDuration )
	{
		var _screenWidth = screenImage.rectTransform.rect.width;
		transform.AddLocalPositionX( _screenWidth );
		screenImage.color = Color.black;
		Show();

		// iTween calls the completion method by name, so renaming onFinish or slideOutCallback
		// breaks the slide callbacks.
		iTween.MoveTo( gameObject, iTween.Hash(
            "position", Vector3.zero,
            "time", duration,
            "easeType", iTween.EaseType.linear,
            "oncomplete", "onFinish" ) );
	}

	/// <summary>
	/// Slides the out.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void SlideOut( float duration = FadeDuration )
	{
		Show();
		var _screenWidth = screenImage.rectTransform.rect.width;
		screenImage.color = Color.black;
		screenImage.canvasRenderer.SetAlpha( 1f );

		iTween.MoveAdd( gameObject, iTween.Hash(
            "x", -_screenWidth,
            "time", duration,
            "easeType", iTween.EaseType.linear,
            "oncomplete", "slideOutCallback" ) );
	}

	void slideOutCallback()
	{
		Hide();
		transform.position = Vector3.zero;
		onFinish();
	}

	/// <summary>
	/// Whites the out.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void WhiteOut( float duration = FadeDuration )
	{
		Fade( Color.white, 1f, duration );
	}

	/// <summary>
	/// Whites the in.
	/// </summary>
	/// <param name="duration">Duration.</param>
	public void WhiteIn( float duration = FadeDuration )
	{
		Fade( Color.white, 0f, duration );
	}

	public void FadeIn( float duration = FadeDuration )
	{
		Fade( Color.black, 0f, duration );
	}

	public void FadeOut( float duration = FadeDuration )
	{
		Fade( Color.black, 1f, duration );
	}

	public void Fade( Color color, float alpha, float duration = FadeDuration )
	{
		Show();
		screenImage.color = color;
		// WhiteOut and FadeOut pass alpha 1, giving arguments 0 and 1; WhiteIn and FadeIn pass 0,
		// giving 1 and 0.
		var _fadeConfig = new CanvasRendererFadeConfig(
            1f - alpha,
            alpha,
            duration,
            this );
		screenImage.canvasRenderer.FadeAlpha( _fadeConfig );

		onFinish();
	}

	public void FilterSepia( float alpha = FilterAlpha )
	{
		Filter( new Color( 0.44f, 0.26f, 0.08f ), alpha );
	}

	public void FilterGray( float alpha = FilterAlpha )
	{
		Filter( Color.gray, alpha );
	}

	public void Filter( Color color, float alpha = FilterAlpha )
	{
		// The full-screen overlay is hidden so the translucent filter tints the screen, at a
		// default alpha of 0.4.
		Hide();
		filter.gameObject.SetActive( true );
		filter.color = color;
		filter.canvasRenderer.SetAlpha( alpha );

		onFinish();
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		screenImage.canvasRenderer.SetAlpha( 1f );
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		screenImage.canvasRenderer.SetAlpha( 0f );
	}

	/// <summary>
	///     フィルタを非表示にする
	/// </summary>
	public void HideFilter()
	{
		filter.gameObject.SetActive( false );
	}

	public void StopPrevious()
	{
		StopAllCoroutines();
		// Clearing Callback keeps a cancelled effect's handler from running when a later effect
		// finishes.
		Callback = null;
		iTween.Stop( gameObject );
		HideFilter();
		Hide();

		if( shakeTransform != null ) {
			shakeTransform.position = Vector3.zero;
			shakeTransform = null;
		}
	}

	void onFinish()
	{
		// Copying and clearing before invoking lets the handler register a new Callback for a
		// chained effect without it being wiped.
		var _callback = Callback;
		Callback = null;
		if( _callback != null ) {
			_callback();
		}
	}
}
