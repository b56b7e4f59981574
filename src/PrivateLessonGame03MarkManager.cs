/*
 * Drives the mark cycle as a mode machine that the main manager polls each frame. ShowNextMark
 * only sets ShowMark mode. The next UpdateMarkManager call then shows a direction and waits for a
 * flick, or switches to End when no marks remain. In FlickWait mode a flick is compared with the
 * shown direction, reported as a hit or a miss, and the mode moves to Wait. UpdateMarkManager
 * returns true once End is reached.
 */
using UnityEngine;
using Donuts.Common;
using Donuts.Extension;

/// <summary>撮影指定マークの管理クラス</summary>
public class PrivateLessonGame03MarkManager : MonoBehaviour
{
	/// <summary>
	/// モード
	/// </summary>
	enum Mode
	{
		/// <summary>フリック入力が来るまで待つ</summary>
		FlickWait,
		/// <summary>次のマークを表示</summary>
		ShowMark,
		/// <summary>待つ</summary>
		Wait,
		/// <summary>終了</summary>
		End,
	}

	#region SerializedField
	/// <summary>メインマネージャー</summary>
	[SerializeField]
	private PrivateLessonGame03Manager manager;
	/// <summary>撮影指定コマンドマネージャー</summary>
	[SerializeField]
	private PrivateLessonGame03CommandWindowManager commandWindowManager;
	/// <summary>フリックのフィールド</summary>
	[SerializeField]
	private PrivateLessonGame03Flick flickField;
	#endregion

	/// <summary>撮影指定</summary>
	private PrivateLessonGame03MarkData markData;
	/// <summary>入力された方向</summary>
	private PrivateLessonGame03Flick.Direction flickDirection;
	/// <summary>コマンドの方向</summary>
	private PrivateLessonGame03Flick.Direction commandDirection;
	/// <summary>最終方向</summary>
	private bool lastDirection = false;
	/// <summary>入力待ちかどうかのステータス</summary>
	private Mode mode;
	/// <summary>フリック回数</summary>
	private int flicCount;
	/// <summary>撮影指定の残り数を返す</summary>
	public int GetRemainingCount { get { return markData.RemainingMark; } }

	public void Initialize(int poseCount, PrivateLessonGame03DataLongTable directionTable)
	{
		// Creates the mark list that showMark and GetRemainingCount read.
		markData = new PrivateLessonGame03MarkData(poseCount, directionTable);
		flickField.FlickMessage += FlickMessage;
		commandWindowManager.Initialize();
	}
	/// <summary>更新処理</summary>
	public bool UpdateMarkManager()
	{
		switch (mode)
		{
			case Mode.FlickWait:
				break;
			case Mode.ShowMark:
				showMark();
				break;
			case Mode.End:
				return true;
		}

		return false;
	}
	/// <summary>フリックしたタイミングの判定</summary>
	public void FlickMessage(PrivateLessonGame03Flick.Direction direction)
	{
		// Flicks arriving outside FlickWait are ignored, so only one flick counts per shown mark.
		if (mode == Mode.FlickWait)
		{
			// Mode is set to Wait before the manager is called, because the manager's callbacks
			// can reach ShowNextMark and set ShowMark. That mode must survive the call.
			mode = Mode.Wait;
			if (commandDirection == direction)
			{
				manager.OnMarkHit();
			}
			else
			{
				manager.OnMarkFail();
			}
			commandWindowManager.Hide();
		}
	}
	/// <summary>次の撮影指定を表示する</summary>
	public void ShowNextMark()
	{
		mode = Mode.ShowMark;
	}
	/// <summary>撮影指定の表示</summary>
	private void showMark()
	{
		if (markData.RemainingMark > 0)
		{
			commandDirection = markData.GetMarkData();
			commandWindowManager.Show(commandDirection);
			mode = Mode.FlickWait;
		}
		else
		{
			mode = Mode.End;
		}
	}
	/// <summary>ゲーム終了</summary>
	public void GameEnd()
	{
		commandWindowManager.Hide();
		mode = Mode.End;
	}
}
