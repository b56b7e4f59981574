/*
 * Sends a type-change request for a user card and plays its animation. Initialize queues loading
 * of the current type's word and card textures. Play sends the request and, on success, copies the
 * response into local player data, queues loading of the new type's textures, hands every texture
 * to the main animation and replays it. The queue only starts after the server answers, so the
 * pre-change loads also run then. When the main animation finishes, the card section is shown
 * again, this object destroys itself and Play's callback runs.
 */
using UnityEngine;
using NetworkModel;
using System.Collections.Generic;
using System.Linq;
using System;
using iTweenTimeline;
using UnityEngine.UI;
using Donuts.Network;

public class TypeChangeManager : MonoBehaviour
{
	private enum SsSpriteIndex
	{
		CardBefore = 1,
		WordEffect = 44,
		WordBefore = 45,
		CardAfter = 48,
		Word = 49,
		WordAfter = 50,
	}

	/// <summary>
	/// Type ids map to word colours modulo this count.
	/// </summary>
	private const int NumberOfTypes = 5;
	/// <summary>
	/// A tap before this frame jumps to it; at 60 fps that is 3 seconds in, and the sound effect
	/// restarts from that time.
	/// </summary>
	private const float AfterSkipFrame = 180;

	[SerializeField] private Button frontButton;
	[SerializeField] private SsSprite mainAnimation;
	[SerializeField] private SsSprite buttonAnimation;
	private readonly Vector3 ButtonAnimationPosition = new Vector3(-700, 110, 0);

	private UserCard card;
	/// <summary>
	/// Filled by the queued loads; Dictionary.Add throws on a repeated key, so each instance
	/// handles one type change.
	/// </summary>
	private Dictionary<SsSpriteIndex, Texture> textures = new Dictionary<SsSpriteIndex, Texture>();

	private CardSection cardSection;

	private TaskQueue task = new TaskQueue();

	public void Initialize(UserCard card, CardSection cardSection, Vector3 buttonPosition)
	{
		this.card = card;
		this.cardSection = cardSection;
		cardSection.ClearLargeCardCache();

		// ボタンの座標調整
		this.buttonAnimation.transform.position += buttonPosition;

		// スキップ
		this.frontButton.onClick.AddListener(() =>
		{
			// Only skips forward; taps at or after frame 180 do nothing.
			if (this.mainAnimation.AnimFrame < AfterSkipFrame)
			{
				this.mainAnimation.AnimFrame = AfterSkipFrame;
				this.buttonAnimation.AnimFrame = this.buttonAnimation.EndFrame;
				var time = AfterSkipFrame / this.mainAnimation.Animation.FPS;
				SoundManager.Instance.PlaySE(SE.TypeChange, true, time);
			}
		});

		// 演出終了時の処理
		this.mainAnimation.AnimationFinished = (_) =>
		{
			this.cardSection.gameObject.SetActive(true);
			Destroy(gameObject);
			this.frontButton.gameObject.SetActive(false);
		};
		this.buttonAnimation.AnimationFinished += (_) => { Destroy(this.buttonAnimation.gameObject); };

		// テクスチャの用意

		// エフェクトの文字は変わらないのでnullで誤魔化す
		textures.Add(SsSpriteIndex.WordEffect, null);

		// バルーンの文字を用意
		this.task.EnqueueLoadTexture(this.getTypeWordFileName(card.Master.CardTypeId), (Texture2D t) =>
		{
			// The same balloon texture fills both the before-word and word slots.
			textures.Add(SsSpriteIndex.WordBefore, t);
			textures.Add(SsSpriteIndex.Word, t);
		});

		// 変更前のカードを用意
		task.EnqueueLoadTexture(card.Master.GetCardFileName(), (Texture2D t) =>
		{
			textures.Add(SsSpriteIndex.CardBefore, t);
		});
	}

	/// <summary>
	/// アニメーション再生＆タイプ変更API
	/// </summary>
	/// <param name="cardTypeId">Card type identifier.</param>
	/// <param name="callback">Callback.</param>
	public void Play(long cardTypeId, Action callback)
	{
		// Added with += after Initialize assigned the handler with =, so Play must come after
		// Initialize or this callback would be overwritten.
		this.mainAnimation.AnimationFinished += (_) => { callback.Invoke(); };
		var connection = ApiClient.Instance.MakeRequest<ResTypeChangeResult>(
			                 new StringParam<long>("userCardId", this.card.userCardId),
			                 new StringParam<long>("cardTypeId", cardTypeId));
		connection.OnSuccess += (ResTypeChangeResult res) =>
		{
			this.frontButton.gameObject.SetActive(true);

			// 送られてきた情報を元に見た目を調整する
			this.typeChange(res);

			// タイプ変更後用の部品
			this.setupAnimationAfterChange();

			// アニメーションを流す
			task.Enqueue(() =>
			{
				SoundManager.Instance.PlaySE(SE.TypeChange);
				this.cardSection.gameObject.SetActive(false);
				this.buttonAnimation.Replay();
				this.mainAnimation.Replay();
			});

			// Starting here runs Initialize's loads, the post-change loads, the texture setup and
			// playback, in that order.
			task.Start();
		};
		StartCoroutine(connection.Connect());
	}
		
	private void typeChange(ResTypeChangeResult res)
	{
		var player = Player.Instance;
		var units = player.UserUnitList;

		if (res.userUnitList != null)
		{
			foreach (var unit in res.userUnitList)
			{
				// Each returned unit must already exist locally, since First throws otherwise.
				var u = units.First(m => m.userUnitId == unit.userUnitId);
				Copier.CopyProperty(unit, u);
			}
		}
		if (res.userEventUnitList != null)
		{
			// Only the first event unit entry is applied.
			player.UpdateEventUserList(res.userEventUnitList[0]);
		}
		if (res.userStatus != null)
		{
			Copier.CopyProperty(res.userStatus, player.UserStatus);
		}
		{
			// ロック状態は奪い返さない
			var locked = this.card.Locked;
			Copier.CopyProperty(res.userCard, this.card);
			this.card.ClearCache();
			this.card.Locked = locked;
		}
	}

	#region 演出再生
	private void setupAnimationAfterChange()
	{
		// テクスチャの用意
		// バルーンの文字を用意
		this.task.EnqueueLoadTexture(this.getTypeWordFileName(card.Master.CardTypeId), (Texture2D t) =>
		{
			textures.Add(SsSpriteIndex.WordAfter, t);
		});
		// 変更後のカードを用意
		task.EnqueueLoadTexture(card.Master.GetCardFileName(), (Texture2D t) =>
		{
			textures.Add(SsSpriteIndex.CardAfter, t);
		});
		task.Enqueue(() =>
		{
			this.mainAnimation.gameObject.SetActive(true);
			foreach (var pair in textures)
			{
				// Every slot is written, including WordEffect with its null texture; the third
				// argument is true only for CardAfter.
				this.mainAnimation.SetTextureAtIndex((int)pair.Key, pair.Value, pair.Key == SsSpriteIndex.CardAfter);
			}
			task.Next();
		});
	}

	/// <summary>
	/// タイプ変更WordテクスチャのファイルへのPathを生成する
	/// </summary>
	/// <returns>The type word file name.</returns>
	/// <param name="cardTypeId">Typeの属性</param>
	private string getTypeWordFileName(int cardTypeId)
	{
		var typePath = "text_typechange_";
		// For example, id 7 gives 7 % 5 = 2, which yields text_typechange_pink.png.
		switch (cardTypeId % NumberOfTypes)
		{
			case 0:
				typePath += "blue";
				break;
			case 1:
				typePath += "red";
				break;
			case 2:
				typePath += "pink";
				break;
			case 3:
				typePath += "green";
				break;
			case 4:
				typePath += "yellow";
				break;
		}
		typePath += ".png";
		return typePath;
	}
	#endregion
}
