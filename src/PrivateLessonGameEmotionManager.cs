/*
 * Plays an emotion particle near the Spine character's head, either at a fixed position or
 * attached to the character. The personality type and the result choose an Emotion, and its value
 * indexes both the particle array and the offset array.
 */
using UnityEngine;

public class PrivateLessonGameEmotionManager : MonoBehaviour
{
	public enum Mode
	{
		Static,
		Trace
	}

	public enum Emotion
	{
		SuccessLivery,
		SuccessCool,
		SuccessMeek,
		FailerLivery,
		FailerCool,
		FailerMeek
	}

	[SerializeField]
	private SpineParticleController[] emotionParticles;

	[SerializeField]
	private SpineController spineChar;

	private Mode mode;

	private readonly Vector2[] Offset = new Vector2[6]
	{
		new Vector2(52f, 140f),
		new Vector2(60f, 120f),
		new Vector2(64f, 120f),
		new Vector2(64f, 100f),
		new Vector2(80f, 160f),
		new Vector2(64f, 120f)
	};

	/// <summary>
	/// Rows are personality types 0 to 2, and columns are fail (0) and success (1). Row 1 is Meek
	/// and row 2 is Cool, so type 2 with success gives SuccessCool.
	/// </summary>
	private readonly Emotion[,] EmotionTable = new Emotion[3, 2]
	{
		{
			Emotion.FailerLivery,
			Emotion.SuccessLivery
		},
		{
			Emotion.FailerMeek,
			Emotion.SuccessMeek
		},
		{
			Emotion.FailerCool,
			Emotion.SuccessCool
		}
	};

	public void Play(Emotion emo)
	{
		if (mode == Mode.Static)
		{
			// Static mode plays at the head position read now plus the offset. Trace mode passes
			// the offset and the character to the particle controller instead.
			emotionParticles[(int)emo].Play(spineChar.HeadBonePosition + Offset[(int)emo]);
		}
		else
		{
			emotionParticles[(int)emo].Play(Offset[(int)emo], spineChar);
		}
	}

	public void PlaySuccessEmotion(int type)
	{
		Play(EmotionTable[type, 1]);
	}

	public void PlayFailerEmotion(int type)
	{
		Play(EmotionTable[type, 0]);
	}

	public Mode ToggleTrace()
	{
		if (mode == Mode.Static)
		{
			mode = Mode.Trace;
		}
		else
		{
			mode = Mode.Static;
		}
		return mode;
	}

	public void SetTrace()
	{
		mode = Mode.Trace;
	}
}
