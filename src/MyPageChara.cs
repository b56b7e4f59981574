/*
 * Shows the stand-up illustration of the card named in the my-page response, with a speech balloon
 * whose line and voice are picked at random by weight. SetData must run first: it queues the
 * texture load, groups the voice lines by type and loads the character's cue sheet. ChangeMessage
 * runs on a tap or when the timer fires. It replays the balloon animation, picks and voices a
 * line, and starts a new 60-second timer. Pause and Unpause stop and restart that timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マイページのキャラクター画像制御クラス
/// </summary>
public class MyPageChara : MonoBehaviour
{
	/// <summary>
	/// Voice lines keyed by type. SetData creates all three lists, so lookups for Default, Tap and
	/// Timer always find a key.
	/// </summary>
	private Dictionary<MessageType, List<NetworkModel.CharaVoice>> messages;
	private const float AnimationSpeed = 0.1f;
	private const float MessageChangeTime = 60f;

	[SerializeField]
	private RawImage image;
	[SerializeField]
	private GameObject baloon;
	[SerializeField]
	private Text message;
	[SerializeField]
	private Button tapButton;
	private CardMaster master;
	private IEnumerator timer;

	/// <summary>
	/// 次のタイマーでタイマー用メッセージを使うかどうか
	/// </summary>
	private bool isTimerVoice = true;	

	/// <summary>
	/// キャラクターが喋るメッセージの種類
	/// </summary>
	public enum MessageType
	{
		Default = 1,
		Tap = 2,
		Timer = 3
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="model">レスポンスで受け取ったキャラクター情報</param>
	/// <param name="task">タスクキュー</param>
	public void SetData(NetworkModel.ResMyPage model, TaskQueue task)
	{
		master = CardMaster.GetByPK(model.character.cardId);

		task.EnqueueLoadTexture(master.GetStandUpIllustFileName(), delegate(Texture2D tex)
		{
			image.texture = tex;
			image.gameObject.SetActive(true);
		});

		this.messages = new Dictionary<MessageType, List<NetworkModel.CharaVoice>>();
		this.messages[MessageType.Default] = new List<NetworkModel.CharaVoice>();
        this.messages[MessageType.Tap]      = new List<NetworkModel.CharaVoice>();
        this.messages[MessageType.Timer]    = new List<NetworkModel.CharaVoice>();
		foreach (var message in model.character.charaVoice)
		{
			// Each voice's numeric type is cast to the enum, so only 1, 2 and 3 land in a list.
			// Any other value is not a key, and the indexer throws.
			this.messages[(MessageType)message.type].Add(message);
		}

		SoundManager.Instance.LoadCue(CueSheet.general, master.CharacterId);

		tapButton.onClick.AddListener(delegate
		{
			this.ChangeMessage(MessageType.Tap);
		});

		tapButton.name = "Character" + master.CharacterId;
	}
	
	/// <summary>
	/// メッセージ変更
	/// </summary>
	/// <param name="type">変更するメッセージ種別</param>
	public void ChangeMessage(MessageType type)
	{
		Pause();
		this.message.text = string.Empty;
		// Collapsing the balloon to zero width and tweening it back to 1 over AnimationSpeed (0.1
		// s) makes each new line open out.
		this.baloon.transform.SetLocalScaleX(0);
		iTween.ScaleTo(this.baloon,iTween.Hash("x", 1, "time", AnimationSpeed, "easetype", iTween.EaseType.linear));
		this.changeMessage(type);
	}

	/// <summary>
	/// メッセージ変更処理
	/// </summary>
	/// <param name="type">変更するメッセージ種別</param>
	private void changeMessage(MessageType type)
	{
		// Each line's rate becomes its weight, and WeightRandomPickup returns the index of the
		// chosen line in the same list.
		var weights = this.messages[type].Select(m => (int)m.rate).ToArray();
		var idx = GameUtility.WeightRandomPickup(weights);
		var message = this.messages[type][idx];
		this.message.text = message.message;

		// Both extensions are stripped, so 'v01.ogg' and 'v01.caf' both play as 'v01'.
		StartCoroutine(this.playVoice(message.filename.Replace(".ogg", string.Empty).Replace(".caf", string.Empty)));

		// Every message change starts a fresh timer. The next automatic change therefore comes 60
		// seconds after the latest change, whether it came from a tap or from the timer.
		this.timer = this.changeTimer();
		StartCoroutine(timer);
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	/// <param name="fileName">ボイスファイル名</param>
	/// <returns>コルーチン</returns>
	private IEnumerator playVoice(string fileName)
	{
		// The voice is held back for as long as the time scale is 0.
		while(Time.timeScale == 0f)
		{	
			yield return null;
		}

		SoundManager.Instance.PlayVoice(fileName);
	}

	/// <summary>
	/// メッセージ変更タイマー
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator changeTimer()
	{	
		yield return new WaitForSeconds(MessageChangeTime);
		// isTimerVoice flips after each timed change, so timed lines alternate Timer, Default,
		// Timer and so on.
		MessageType randomMessageType = isTimerVoice ? MessageType.Timer : MessageType.Default;
		ChangeMessage(randomMessageType);
		this.isTimerVoice = !this.isTimerVoice;
	}

	/// <summary>
	/// コルーチンを一時停止
	/// </summary>
	public void Pause()
	{
		if (timer != null)
		{
			StopCoroutine(timer);
		}
	}

	/// <summary>
	/// コルーチンを開始
	/// </summary>
	public void Unpause()
	{
		if (timer != null)
		{
			StartCoroutine(timer);
		}
	}

	private void OnDestroy()
	{
		// master is set only by SetData, so the cue sheet is unloaded only if SetData loaded it.
		if (master != null)
		{
			SoundManager.Instance.UnLoadCue(CueSheet.general, master.CharacterId);
		}
	}
}
