/*
 * Scrolls a message across a bar using two position tweens chained in Start. tween starts the text
 * at the bar's right edge; when it finishes, slowTween replays to scroll the text to the left.
 * slowTween's finish calls onFinish, which raises OnFinish and restarts the cycle unless the mode
 * is OneTime. UpdateText resets both tweens and keeps the text refreshed through a countdown
 * coroutine.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using Donuts.Common;

public class MessageBar : MonoBehaviour {
	public enum Speed
	{
		/// <summary>
		/// Scroll speed in text-width units per second: slowTween's duration is the text width
		/// divided by this value, so a text 800 wide at Normal takes 8 seconds.
		/// </summary>
		Slow   = 50,
		Normal = 100, //デフォルト
		Fast   = 200
	}

	public enum Mode
	{
		Loop    = 0,
		OneTime = 1
	}

	[System.Serializable]
	public class Config
	{
		public Config( Mode mode = Mode.Loop, Speed speed = Speed.Normal, bool isSlideIn = true )
		{
			this.mode  = mode;
			this.speed = speed;
            this.isSlideIn = isSlideIn;
		}

		public Mode  Mode { get { return mode; } }

		public Speed Speed { get { return speed; } }

        public bool IsSlideIn { get { return isSlideIn; } }

		[SerializeField]
		Mode mode;

		[SerializeField]
		Speed speed;

        [SerializeField]
        bool isSlideIn;
	}

	[SerializeField]
	RectTransform rectTransform;

	[SerializeField]
	RectTransform textRectTransform;

	[SerializeField]
	uTweenPosition tween;

	[SerializeField]
	uTweenPosition slowTween;

	[SerializeField]
	Text messageText;

	[SerializeField]
	Config config;

    public System.Action OnFinish;

	public string CurrentText
	{
		get { return messageText.text; }
	}

	void Start()
	{
		tween.onFinished.AddListener( () => {
			slowTween.Replay( PlayDirection.Forward );
		} );

		slowTween.onFinished.AddListener( onFinish );
	}

	public static void CreateInstance( TaskQueue task, System.Action<MessageBar> callback )
	{
		task.EnqueueInstantiatePrefab<MessageBar>( "Bars/MessageBar", callback );
	}

	public void UpdateText( string message, long endTime = 0, Config config = null )
	{
		tween.enabled       = false;
		slowTween.enabled   = false;
		tween.from          = rectTransform.rect.width * Vector3.right;
		textRectTransform.anchoredPosition = tween.from;

		// Stops the previous message's timer coroutine; an endTime of 0 or one already past gives
		// a remaining time of 0.
		StopAllCoroutines();
		var _remainTime = System.Math.Max( 0, endTime - Utility.GetUnixTime() );
		StartCoroutine( GameUtility.UpdateTimer( _remainTime, 
			t => messageText.text = GameUtility.UnixTimeToFormattedTime( t, message ) ) );

		if( config != null ) {
			this.config = config;
		}
		// Widths are read in this deferred callback, after the new text was set, using the config
		// chosen above. With IsSlideIn false the slide-in tween is skipped and scrolling starts at
		// once.
		StartCoroutine( GameUtility.WaitFrame( () => {
			slowTween.to        = textRectTransform.rect.width * Vector3.left;
			slowTween.duration  = textRectTransform.rect.width / (int)this.config.Speed;

            if( this.config.IsSlideIn ) {
                tween.Replay( PlayDirection.Forward );
            } else {
                slowTween.Replay( PlayDirection.Forward );
            }
		} ) );
    }

	/// <summary>
	///  指定した ID のテキストを端末に表示する。
	/// </summary>
	/// <param name="messageId">表示するテキストメッセージ ID</param>
	public void UpdateText( MessageID messageId, long endTime = 0, Config config = null )
	{
		UpdateText( MessageManager.GetMessage( messageId ), endTime, config );
	}

	void onFinish()
	{
        if( OnFinish != null ) {
            OnFinish();
        }

		if( config.Mode != Mode.OneTime ) {
			tween.Replay( PlayDirection.Forward );
		}
	}
}
