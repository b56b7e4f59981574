/*
 * Rebuilds two-sided touch state every frame: touches on the left half of the screen drive Left,
 * and touches on the right half drive Right. A new touch on the right is first tested against the
 * pause button. UpdateState must be called each frame before the flags are read, because it clears
 * them all first.
 */
using UnityEngine;

public class InputManager
{
	const float PauseButtonSize = 2500f;
	Vector3 pauseButtonPos;

	public InputManager(Vector3 pauseButtonPos)
	{
		this.pauseButtonPos = pauseButtonPos;
	}

	public bool PauseStart { get; private set; }
	public bool Left { get; private set; }
	public bool Right { get; private set; }
	public bool LeftStart { get; private set; }
	public bool RightStart { get; private set; }
	public bool Any { get { return Left || Right; } }
	public bool AnyStart { get { return LeftStart || RightStart; } }

	public void UpdateState()
	{
		Left = false;
		Right = false;
		LeftStart = false;
		RightStart = false;
		PauseStart = false;

		int touchCount = Input.touchCount;

		for( int i = 0; i < touchCount; ++i )
		{
			var touch = Input.GetTouch( i );
			if( touch.position.x < ScreenManager.Width / 2)
			{
				switch( touch.phase )
				{
					case TouchPhase.Began:
					{
						// Only the first new touch on a side in a frame sets its start flag.
						if( !Left )
						{
							LeftStart = true;
							Left = true;
						}
						break;
					}

					case TouchPhase.Stationary:
					case TouchPhase.Moved:
					{
						// A held touch on the same side clears the start flag, so which touches
						// are listed first changes whether LeftStart survives the frame.
						Left = true;
						LeftStart = false;
						break;
					}
				}
			}
			else
			{
				switch( touch.phase )
				{
					case TouchPhase.Began:
					{
						// pauseチェック
						checkPause( touch.position );
						if(PauseStart )
						{
							// A touch on the pause button does not count as right-side input.
							continue;
						}

						if( !Right )
						{
							RightStart = true;
							Right = true;
						}
						break;
					}

					case TouchPhase.Stationary:
					case TouchPhase.Moved:
					{
						Right = true;
						RightStart = false;
						break;
					}
				}
			}
		}
	}

	void checkPause( Vector3 pos )
	{
		var worldPos = Camera.main.ScreenToWorldPoint( pos ) - this.pauseButtonPos;
		// Compares squared distance in the xy plane, so 2500 means a radius of 50 world units
		// around the button.
		PauseStart = Vector2.SqrMagnitude( worldPos ) < PauseButtonSize;
	}
}
