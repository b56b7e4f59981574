/*
 * Plays the group lesson result animation from a GroupLessonResultLoadParameter. Start queues
 * texture loads for the new base card and the partner cards. A further queued step hooks frame
 * events on the base sprite (basic), the last partner sprite and the sparkle sprites to reveal the
 * fade, level-up, stat and sparkle effects at set frames, and starts a coroutine that fills the
 * experience gauge in step with the last partner's frames. Taps are ignored until the queue
 * finishes and sets isLoaded. After that, a tap before the fade skips ahead to it, and a tap past
 * the result phase finishes the scene.
 */
using Donuts;
using Donuts.Model;
using Donuts.Network;
using Donuts.UI;
using Donuts.View;
using Donuts.Texture;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class GroupLessonResultManager : AnimationSceneBase
{
	/// <summary>
	/// Only the first three partner slots get their own card texture; the rest are just activated.
	/// </summary>
	private const int PartnerReplaceNum = 3;
	/// <summary>
	/// The fade fires at 90% of the last partner's end frame, for example frame 90 of 100.
	/// </summary>
	private const float PartnerFinishRate = 0.9f;
	/// <summary>
	/// The gauge starts filling at this frame of the last partner animation.
	/// </summary>
	private const int GaugeStartFrame = 40;
	/// <summary>
	/// Frame of sparkleIn at which the new level text is revealed.
	/// </summary>
	private const int LevelShowFrame = 55;

	[SerializeField]
	private SsSprite basic;
	[SerializeField]
	private SsSprite fade;
	[SerializeField]
	private SsSprite levelUp;
	[SerializeField]
	private SsSprite levelUpBack;
	[SerializeField]
	private SsSprite baseArrow;
	[SerializeField]
	private Transform cardContainer;
	[SerializeField]
	private RawImage gauge;
	[SerializeField]
	private StatusItem lv;
	[SerializeField]
	private StatusItem exp;
	[SerializeField]
	private StatusItem hp;
	[SerializeField]
	private StatusItem atk;
	[SerializeField]
	private SsSprite sparkleIn;
	[SerializeField]
	private SsSprite sparkleLoop;

	private bool isLoaded = false;
	/// <summary>
	/// The last child of cardContainer that was activated; its animation paces both the fade and
	/// the gauge.
	/// </summary>
	private SsSprite lastCard;

	protected override Background background
	{
		get
		{
			return Background.Lesson;
		}
	}

	private void Start()
	{
		GroupLessonResultLoadParameter result =
			SceneManager.Instance.LoadParameter as GroupLessonResultLoadParameter;

		initTask.EnqueueLoadTexture( result.NewCard.Master.GetCardFileName(), ( tex ) =>
		{
			basic.SetTextureAtIndex( ( int )SsSpriteIndex.BaseCard, tex, isForceChange: true );
		} );

		// Each partner activates one child of cardContainer in order, so the container needs at
		// least as many children as there are partners.
		for( int i = 0; i < result.Partners.Length; i++ )
		{
			var card = cardContainer.GetChild( i ).GetComponent<SsSprite>();
			card.gameObject.SetActive( true );

			// card is declared inside the loop, so each texture callback captures its own sprite.
			if( i < PartnerReplaceNum )
			{
				initTask.EnqueueLoadTexture( result.Partners[ i ].Master.GetCardFileName(), ( tex ) =>
				{
					card.SetTextureAtIndex( ( int )SsSpriteIndex.PartnerCard, tex, isForceChange: true );
				} );
			}

			lastCard = card;
		}
        
		initTask.Enqueue( () =>
		{
			baseArrow.AnimationFinished = ( _ ) =>
			{
				lv.SetData( result, ( c ) => { return c.level + "/" + c.LevelMax; } );
				exp.SetData( result, ( c ) => { return c.exp; } );
				hp.SetData( result, ( c ) => { return c.hp; } );
				atk.SetData( result, ( c ) => { return c.atk; } );
			};

			// The frame number is truncated to an int. The check stops basic being set back if a
			// tap already moved it to or past Fade.
			lastCard.AddFrameEvent( ( int )( lastCard.EndFrame * PartnerFinishRate ), () =>
			{
				if( basic.AnimFrame < ( int )Phase.Fade )
				{
					basic.AnimFrame = ( int )Phase.Fade;
					fade.gameObject.SetActive( true );
				}
			} );

			// Example: old progress 0.6, and a new card two levels higher at progress 0.25, give
			// from 0.6 and to 2.25. The gauge takes the lerp value mod 1, so it wraps past full
			// twice.
			float from = result.OldCard.GetExpProgress();
			// レベルアップした際、progressが0～1に収まらないので1以上パラメータで補正
			float to = ( result.NewCard.GetExpProgress() + ( result.NewCard.level - result.OldCard.level ) );

			StartCoroutine( updateGauge( from, to, lastCard ) );

			// The level-up effects and sound are scheduled only when the level changed.
			if( result.OldCard.level != result.NewCard.level )
			{
				basic.AddFrameEvent( ( int )Phase.LevelUp, () =>
				{
					levelUp.gameObject.SetActive( true );
					levelUpBack.gameObject.SetActive( true );

					SoundManager.Instance.PlaySE( SE.LevelUp );
				} );
			}

			basic.AddFrameEvent( ( int )Phase.Result, () =>
			{
				baseArrow.gameObject.SetActive( true );
			} );

			// When the max level rose, the new level text is hidden. The sparkle starts at
			// Phase.Sparkle, the text reappears at LevelShowFrame of sparkleIn, and the looping
			// sparkle follows when sparkleIn ends.
			if( result.OldCard.LevelMax != result.NewCard.LevelMax )
			{
				lv.After.gameObject.SetActive( false );

				basic.AddFrameEvent( ( int )Phase.Sparkle, () =>
				{
					sparkleIn.gameObject.SetActive( true );
					SoundManager.Instance.PlaySE( SE.GroupLessonIdolSparkle );
				} );

				sparkleIn.AddFrameEvent( LevelShowFrame, () =>
				{
					lv.After.gameObject.SetActive( true );
				} );

				sparkleIn.AnimationFinished += ( _ ) =>
				{
					sparkleLoop.gameObject.SetActive( true );
				};
			}

			// Moves initTask on to its next step.
			initTask.Next();
		} );

		startTask( () =>
		{
			isLoaded = true;
			SoundManager.Instance.PlaySE( SE.GroupLesson );
		} );
	}

	protected override void Update()
	{
		base.Update();

		if( Input.GetMouseButtonDown( 0 ) && isLoaded )
		{
			// Before Fade, a tap jumps basic to Fade, freezes the last partner at its end frame,
			// shows the fade and destroys the partner cards. Between Fade and Result a tap only
			// plays the sound; after Result it finishes the scene.
			if( basic.AnimFrame < ( int )Phase.Fade )
			{
				basic.AnimFrame = ( int )Phase.Fade;
				lastCard.Pause();
				lastCard.AnimFrame = lastCard.EndFrame;
				fade.gameObject.SetActive( true );
				Destroy( cardContainer.gameObject );
			}
			else if( basic.AnimFrame > ( int )Phase.Result )
			{
				finish();
			}

			SoundManager.Instance.PlaySE( SE.ButtonTap );
		}
	}

	protected override void onFinish()
	{
		// Goes back with the same load parameter this scene was opened with.
		SceneManager.Instance.Back( SceneManager.Instance.LoadParameter );
	}

	private IEnumerator updateGauge( float from, float to, SsSprite anime )
	{
		while( true )
		{
			// progress is how far the frame has moved from GaugeStartFrame toward EndFrame, with a
			// floor of 0. For example, EndFrame 100 at frame 70 gives (70-40)/60 = 0.5. The scale
			// is the lerp value mod 1, so a whole-number value such as 2.0 shows an empty bar.
			float progress = Mathf.Max( ( float )( anime.AnimFrame - GaugeStartFrame ) / ( anime.EndFrame - GaugeStartFrame ), 0 );
			gauge.transform.SetLocalScaleX( Mathf.Lerp( from, to, progress ) % 1 );

			// The loop ends only when progress equals exactly 1, which happens at the end frame.
			if( progress == 1 )
			{
				yield break;
			}

			yield return null;
		}
	}

	[Serializable]
	private class StatusItem
	{
		[SerializeField]
		private Text before;
		[SerializeField]
		private Text after;
		[SerializeField]
		private GameObject arrow;

		/// <summary>
		/// Exposed so the new level value can be hidden until the sparkle reveals it.
		/// </summary>
		public Text After
		{
			get
			{
				return after;
			}
		}

		public void SetData( GroupLessonResultLoadParameter result, Func<NetworkModel.UserCard, object> getter )
		{
			before.text = getter( result.OldCard ).ToString();
			after.text = getter( result.NewCard ).ToString();

			if( before.text != after.text )
			{
				arrow.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Texture slot indices in the SsSprite animations, as passed to SetTextureAtIndex.
	/// </summary>
	private enum SsSpriteIndex
	{
		BaseCard = 12,
		PartnerCard = 1,
	}

	/// <summary>
	/// Frames of basic's animation at which each phase starts; Update and the frame events compare
	/// AnimFrame against these.
	/// </summary>
	private enum Phase
	{
		Init = 0,
		Fade = 120,
		LevelUp = 130,
		Result = 185,
		Sparkle = 200,
	}
}
