/*
 * Stages an adventure scene on screen: character portraits, background, choice buttons, screen
 * effects, an item image, title and subtitle animations, and a text window that types text out one
 * character at a time. Callers store the speaker and body with SpeakerName and Text, then call
 * Frame, which either opens the window animation or starts the text directly. The window
 * animation's finish hook runs startText, which starts the typing coroutine. When the text is
 * complete, either at the end of the coroutine or through ShowText, TextUpdated raises
 * OnTextUpdate and shows the looping triangle. currentText, currentSpeaker and textSpeed are
 * shared by these steps, and StopAllCoroutines in startText, ShowText and Refresh also cancels any
 * pending WaitForFrame callback on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adv演出を行うクラス
/// </summary>
public class AdvPerformer : MonoBehaviour
{
	/// <summary>
	/// テキスト速度：遅い基準値
	/// </summary>
	public const float TextSpeedSlow = 0.1f;

	/// <summary>
	/// テキスト速度：通常基準値
	/// </summary>
	public const float TextSpeedNormal = 0.05f;

	/// <summary>
	/// テキスト速度：速い基準値
	/// </summary>
	public const float TextSpeedFast = 0.01f;

	/// <summary>
	/// 立ち絵画面端表示Y座標
	/// </summary>
	private const int ItemPositionY = 99;

	/// <summary>
	/// 分母計算
	/// </summary>
	private const float FrameDenominator = 25f;

	/// <summary>
	/// アニメーションイベントフレーム
	/// </summary>
	private enum EventFrame
	{
		/// <summary>
		/// Used in Awake: when the triangle animation reaches frame 65 it jumps back to frame 30,
		/// so frames 30 to 65 repeat after the opening part has played once.
		/// </summary>
		TriangleStart = 30,
		TriangleLoop = 65
	}

	/// <summary>
	/// ssSpriteのindex管理
	/// </summary>
	private enum ssSpriteIndex
	{
		/// <summary>
		/// Texture slot indices inside titleAnimation that Title fills with loaded images and
		/// SubTitle clears.
		/// </summary>
		Title = 5,
		Episode = 6
	}

	/// <summary>
	/// 立ち絵
	/// </summary>
	[SerializeField]
	private List<AdvChara> charaList;

	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField]
	private RawImage backgroundImage;

	/// <summary>
	/// クロスフェード用背景
	/// </summary>
	[SerializeField]
	private RawImage crossFadeImage;

	/// <summary>
	/// タイトル背景
	/// </summary>
	[SerializeField]
	private RawImage titleBackgroundImage;

	/// <summary>
	/// 選択肢ボタン
	/// </summary>
	[SerializeField]
	private Button[] choiceButtons;

	/// <summary>
	/// 選択肢テキスト
	/// </summary>
	[SerializeField]
	private Text[] choiceTexts;

	/// <summary>
	/// 画面エフェクト
	/// </summary>
	[SerializeField]
	private ScreenEffecter effecter;

	/// <summary>
	/// アイテム
	/// </summary>
	[SerializeField]
	private RawImage itemImage;

	/// <summary>
	/// 発言者
	/// </summary>
	[SerializeField]
	private Text speakerText;

	/// <summary>
	/// 本文
	/// </summary>
	[SerializeField]
	private Text windowText;

	/// <summary>
	/// 話数
	/// </summary>
	[SerializeField]
	private Text episodeNumber;

	/// <summary>
	/// タイトル
	/// </summary>
	[SerializeField]
	private Text title;

	/// <summary>
	/// テキストウインドウアニメーション
	/// </summary>
	[SerializeField]
	private SsSprite textWindowAnimation;

	/// <summary>
	/// テキストトライアングルアニメーション
	/// </summary>
	[SerializeField]
	private SsSprite textTriangleAnimation;

	/// <summary>
	/// テキストウインドウ閉じるアニメーション
	/// </summary>
	[SerializeField]
	private SsSprite textWindowCloseAnimation;

	/// <summary>
	/// タイトルアニメーション
	/// </summary>
	[SerializeField]
	private SsSprite titleAnimation;

	/// <summary>
	/// 現在の発言者
	/// </summary>
	private string currentSpeaker;

	/// <summary>
	/// 現在のテキスト
	/// </summary>
	private string currentText;

	/// <summary>
	/// テキスト速度
	/// </summary>
	private float textSpeed;

	/// <summary>
	/// タイトルアニメーション終了
	/// </summary>
	public event Action OnTitleAnimationFinished;

	/// <summary>
	/// テキストアニメーション終了
	/// </summary>
	public event Action OnTextAnimationFinished;

	/// <summary>
	/// テキストウインドウ閉じるアニメーション終了
	/// </summary>
	public event Action OnTextCloseAnimationFinished;

	/// <summary>
	/// テキスト更新直後
	/// </summary>
	public event Action OnTextUpdate;

	/// <summary>
	/// AdvPerformerを初期化
	/// </summary>
	private void Awake()
	{
		// Typing starts only when the open animation finishes, so text never appears over a
		// half-opened window.
		textWindowAnimation.AnimationFinished = _ => startText();

		textWindowCloseAnimation.AnimationFinished = _ => OnTextCloseAnimationFinished();

		// Title handlers run once and are then cleared, so a handler added for one title does not
		// fire again when the next title animation ends.
		titleAnimation.AnimationFinished = _ =>
		{
			if (OnTitleAnimationFinished != null)
			{
				OnTitleAnimationFinished();
			}

			OnTitleAnimationFinished = null;
		};

		// textSpeed is the wait in seconds between characters. Slow 0.1 gives about 10 characters
		// a second and Fast 0.01 about 100. A stored value matching none of the three cases leaves
		// textSpeed at its default of 0.
		Player player = SingletonBase<Player>.Instance;
		switch ((Option.TextSpeed)player.Option.Game.TextSpeed)
		{
			case Option.TextSpeed.Slow:
				textSpeed = TextSpeedSlow;
				break;
			case Option.TextSpeed.Normal:
				textSpeed = TextSpeedNormal;
				break;
			case Option.TextSpeed.Fast:
				textSpeed = TextSpeedFast;
				break;
		}

		// Makes the triangle loop forever by rewinding to TriangleStart each time TriangleLoop is
		// reached.
		textTriangleAnimation.AddFrameEvent((int)EventFrame.TriangleLoop, () => textTriangleAnimation.AnimFrame = (int)EventFrame.TriangleStart);
	}

	/// <summary>
	/// キャラの移動
	/// </summary>
	/// <param name="position">移動先</param>
	/// <param name="fileName">ファイル名</param>
	/// <param name="fadeInDuration">フェードイン時間（単位：Frame）</param>
	/// <param name="fadeOutDuration">フェードアウト時間（単位：Frame）</param>
	public void Position(AdvChara.Position position, string fileName, int fadeInDuration, int fadeOutDuration)
	{
		// The position enum value is used directly as an index, so charaList must be ordered to
		// match AdvChara.Position.
		AdvChara chara = charaList[(int)position];
		// A single space, not an empty string, means "hide this slot". If both durations are
		// positive, only the fade-in is applied. OnShow is cleared so a handler from an earlier
		// call does not run for the new image.
		if (fileName != " ")
		{
			chara.OnShow = null;
			if (fadeInDuration > 0)
			{
				// Durations arrive in frames and are divided by 25, so 50 frames becomes a
				// 2-second fade.
				chara.FadeIn(fadeInDuration / FrameDenominator);
			}
			else if (fadeOutDuration > 0)
			{
				chara.FadeOut(fadeOutDuration / FrameDenominator);
			}

			chara.SetChara(fileName);
		}
		else
		{
			chara.Hide();
		}
	}

	/// <summary>
	/// Frame指定による待機
	/// </summary>
	/// <param name="waitFrame">待機Frame数</param>
	/// <param name="callback">コールバック</param>
	public void WaitForFrame(int waitFrame, Action callback)
	{
		// The coroutine runs on this component, so a later startText, ShowText or Refresh cancels
		// the callback before it fires.
		StartCoroutine(GameUtility.WaitFrame(callback, waitFrame));
	}

	/// <summary>
	/// キャラのアクティブ状態を変更
	/// </summary>
	/// <param name="positionNumber">アクティブにするキャラの位置（-1で全キャラを非アクティブ）</param>
	public void Active(int positionNumber)
	{
		// -1 deactivates every character. Any other value activates only that index and leaves the
		// other characters' states as they are.
		if (positionNumber == -1)
		{
			foreach (AdvChara chara in charaList)
			{
				chara.Deactivate();
			}
		}
		else
		{
			charaList[positionNumber].Activate();
		}
	}

	/// <summary>
	/// 背景切り替え
	/// </summary>
	/// <param name="fileName">ファイル名</param>
	/// <param name="onFinish">終了時にハンドラ呼び出し</param>
	public void BackGround(string fileName, Action onFinish)
	{
		// The name gets ".jpg" appended, and onFinish runs only inside the load callback, after
		// the texture is assigned.
		ResourceManager resource = SingletonMonoBehaviour<ResourceManager>.Instance;
		resource.LoadTexture(
			fileName + ".jpg",
			tex =>
			{
				// The colour is reset to white because BackColor may have tinted the image, and a
				// tint would colour the new texture.
				backgroundImage.color = Color.white;
				backgroundImage.texture = tex;
				backgroundImage.SetNativeSize();

				// サイズは画像サイズを優先するため上書き不要
				onFinish();
			},
			1f);
	}

	/// <summary>
	/// 背景を単色にする
	/// </summary>
	/// <param name="color">背景色</param>
	public void BackColor(Color color)
	{
		// With no texture, the RawImage draws a flat rectangle in the given colour.
		backgroundImage.texture = null;
		backgroundImage.color = color;
	}

	/// <summary>
	/// 選択肢の設定
	/// </summary>
	/// <param name="choices">選択肢</param>
	/// <param name="callback">コールバック</param>
	public void Choice(List<KeyValuePair<string, string>> choices, Action<string, string> callback)
	{
		// The loop runs over every button; buttons beyond the number of choices are hidden, and
		// choiceTexts must be at least as long as the shown choices.
		for (int i = 0; i < choiceButtons.Length; i++)
		{
			if (i >= choices.Count)
			{
				choiceButtons[i].gameObject.SetActive(false);
				continue;
			}

			choiceButtons[i].gameObject.SetActive(true);

			// Copied into locals because the lambda must capture this iteration's values; the
			// shared loop variable i would hold choiceButtons.Length by the time a click happens.
			string text = choices[i].Key;
			choiceTexts[i].text = text;

			string tag = choices[i].Value;

			choiceButtons[i].onClick.RemoveAllListeners();

			// ボタンにタップ時の効果音(CRI)を追加
			choiceButtons[i].AddTapSE();

			// Listeners from an earlier Choice call are removed above, so one click runs only the
			// callback registered in this call.
			choiceButtons[i].onClick.AddListener(
				() =>
				{
					// After the callback, every button is hidden, including buttons that were
					// already inactive.
					callback(text, tag);
					foreach (Button button in choiceButtons)
					{
						button.gameObject.SetActive(false);
					}
				});
		}
	}

	/// <summary>
	/// エフェクト
	/// </summary>
	/// <param name="effectType">エフェクトの種類</param>
	/// <param name="effectFileName">エフェクトファイル名</param>
	/// <param name="callback">コールバック</param>
	public void Effect(AdvPage.EffectType effectType, string effectFileName , Action callback)
	{
		// The callback is attached before the switch for every effect type, including CrossFade,
		// whose effect starts only after its texture loads, and the default case, which starts
		// nothing.
		effecter.Callback += callback;
		switch (effectType)
		{
			// 着弾フラッシュ
			case AdvPage.EffectType.FlashYellow:
				effecter.FlashYellow(0.2f);
				break;

			// 被弾フラッシュ
			case AdvPage.EffectType.FlashWhite:
				effecter.FlashWhite(0.2f);
				break;

			// 振動
			case AdvPage.EffectType.Shake:
				// Shaking the background's parent moves everything under that transform together,
				// not only the background.
				effecter.Shake(backgroundImage.transform.parent, 20);
				break;

			// クロスフェード
			case AdvPage.EffectType.CrossFade:
				ResourceManager resource = SingletonMonoBehaviour<ResourceManager>.Instance;
				resource.LoadTexture(
					effectFileName + ".jpg",
					tex =>
					{
						effecter.CrossFade(backgroundImage, crossFadeImage, tex);
					},
					1f);
				break;

			// スライドイン
			case AdvPage.EffectType.SlideInBlack:
				// Slide effects clear the speaker and body text first, so no text stays visible
				// during the transition.
				resetText();
				effecter.SlideIn(1.2f);
				break;

			// スライドアウト
			case AdvPage.EffectType.SlideOut:
			case AdvPage.EffectType.SlideOutBlack:
				resetText();
				effecter.SlideOut(1.2f);
				break;

			// ホワイトアウト
			case AdvPage.EffectType.WhiteOut:
				effecter.WhiteOut(1.2f);
				break;

			// ホワイトイン
			case AdvPage.EffectType.WhiteIn:
				effecter.WhiteIn(1.2f);
				break;

			// ブラックイン
			case AdvPage.EffectType.BlackIn:
			case AdvPage.EffectType.FadeIn:
				effecter.FadeIn(1.2f);
				break;

			// ブラックアウト
			case AdvPage.EffectType.BlackOut:
			case AdvPage.EffectType.FadeOut:
				effecter.FadeOut(1.2f);
				break;

			// 攻撃フラッシュ(赤)
			case AdvPage.EffectType.FlashRed:
				effecter.FlashRed(0.2f);
				break;

			// グレーフィルター
			case AdvPage.EffectType.FilterGray:
				effecter.FilterGray(0.4f);
				break;

			// セピアフィルター
			case AdvPage.EffectType.FilterSepia:
				effecter.FilterSepia(0.4f);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// フレームの設定
	/// </summary>
	/// <param name="frame">フレームタイプ</param>
	public void Frame(AdvPage.TextFrame frame)
	{
		switch (frame)
		{
			// フレーム開く
			case AdvPage.TextFrame.WindowOpen:
				// After SetActive(true), activeInHierarchy is still false if a parent is inactive.
				// In that case the animation cannot play, so text starts at once instead of
				// waiting for the finish hook set in Awake.
				textWindowAnimation.gameObject.SetActive(true);
				if (textWindowAnimation.gameObject.activeInHierarchy)
				{
					GameUtility.Replay(textWindowAnimation, null);
				}
				else
				{
					startText();
				}

				break;

			// フレーム閉じる
			case AdvPage.TextFrame.WindowClose:
				resetText();
				// The open animation is paused, and when the close animation ends the window
				// object is turned off. The close event itself comes from the hook set in Awake.
				textWindowAnimation.Pause();
				textWindowCloseAnimation.gameObject.SetActive(true);
				if (textWindowCloseAnimation.gameObject.activeInHierarchy)
				{
					GameUtility.Replay(textWindowCloseAnimation, () => textWindowAnimation.gameObject.SetActive(false));
				}

				break;

			// 詳細設定なしは今まで通り
			case AdvPage.TextFrame.None:
			case AdvPage.TextFrame.NoNameWindow:
				// Text must have been called first. Whitespace-only text closes the window at once
				// without animation and raises the close event. Otherwise, a hidden window is
				// opened through WindowOpen, which starts the text when it finishes, and an open
				// window starts the text directly.
				if (currentText.Trim() == string.Empty)
				{
					resetText();
					textWindowAnimation.gameObject.SetActive(false);
					OnTextCloseAnimationFinished();
				}
				else if (!textWindowAnimation.isActiveAndEnabled)
				{
					Frame(AdvPage.TextFrame.WindowOpen);
				}
				else
				{
					startText();
				}

				break;

			default:
				break;
		}
	}

	/// <summary>
	/// アイテム
	/// </summary>
	/// <param name="fileName">ファイル名</param>
	/// <param name="itemPosition">表示位置</param>
	public void Item(string fileName, AdvPage.ItemPosition itemPosition)
	{
		// アイテムの画像を読み込む
		ResourceManager resource = SingletonMonoBehaviour<ResourceManager>.Instance;
		resource.LoadTexture(
			fileName + ".png",
			tex =>
			{
				itemImage.texture = tex;
				itemImage.SetNativeSize();
				// The numeric value of itemPosition becomes the local X coordinate, while Y is
				// always ItemPositionY.
				itemImage.transform.localPosition = new Vector3((int)itemPosition, ItemPositionY, 0);
				itemImage.gameObject.SetActive(true);
			},
			1f);
	}

	/// <summary>
	/// アイテムを非表示にする
	/// </summary>
	public void HideItem()
	{
		itemImage.texture = null;
		itemImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// タイトルの設定
	/// </summary>
	/// <param name="title">タイトルテキスト</param>
	public void Title(List<string> title)
	{
		string episode = string.Empty;
		string titleFileName = string.Empty;
		int countNumber;
		// With one entry, it must be a number: "3" gives "scenariotetitle_ep03" and the title file
		// "scenariotetitle_ep03op", and a non-numeric value makes int.Parse throw. With two or
		// more entries, the first two are used as file names as given.
		if (title.Count == 1)
		{
			countNumber = int.Parse(title[0]);
			episode = string.Format("scenariotetitle_ep{0:D2}", countNumber);
			titleFileName = episode + "op";
		}
		else
		{
			episode = title[0];
			titleFileName = title[1];
		}

		ResourceManager resource = SingletonMonoBehaviour<ResourceManager>.Instance;
		// The title background loads separately from the title images, and characters, text and
		// both window objects are hidden while the title plays.
		resource.LoadTexture(
		"bg_03.jpg",
		tex =>
		{
			titleBackgroundImage.gameObject.SetActive(true);
			titleBackgroundImage.texture = tex;
		},
		1f);

		// タイトルが動いている間は、手前の立ち絵とテキストを非表示にする
		foreach (AdvChara chara in charaList)
		{
			chara.Hide();
		}

		resetText();
		textWindowAnimation.gameObject.SetActive(false);
		textWindowCloseAnimation.gameObject.SetActive(false);

		titleAnimation.gameObject.SetActive(true);

		// ssSpriteへのtexture登録
		resource.LoadTexture(
			episode + ".png",
			episodeTex =>
			{
				// The loads are nested, so both textures are assigned together and the animation
				// is replayed only after both have loaded.
				resource.LoadTexture(
					titleFileName + ".png",
					titleTex =>
					{
						titleAnimation.SetTextureAtIndex((int)ssSpriteIndex.Title, titleTex, false);
						titleAnimation.SetTextureAtIndex((int)ssSpriteIndex.Episode, episodeTex, false);
						GameUtility.Replay(titleAnimation, () =>
						{
							// Once the replay finishes, both slots are shown, keeping the title
							// and episode images on screen after the animation.
							titleAnimation.ShowTextureAtIndex((int)ssSpriteIndex.Title);
							titleAnimation.ShowTextureAtIndex((int)ssSpriteIndex.Episode);
            });
				},
				1f);
			},
			1f);
	}

	/// <summary>
	/// サブタイトルの設定
	/// </summary>
	/// <param name="subTitle">サブタイトルテキスト</param>
	public void SubTitle(List<string> subTitle)
	{
		// Positions are reset before the relative moves below, so the text always ends at the same
		// place: episodeNumber goes from 72 to -110 and title from -229 to -15.
		episodeNumber.transform.SetLocalPositionX(72);

		title.transform.SetLocalPositionX(-229);

		titleAnimation.gameObject.SetActive(true);

		// ssSpriteのtextureをnullにする　inspector上で結びつけてあってもnullで入れ直さないと直せない仕様です
		titleAnimation.SetTextureAtIndex((int)ssSpriteIndex.Episode, null, false);
		titleAnimation.SetTextureAtIndex((int)ssSpriteIndex.Title, null, false);

		moveTitleTextByX(episodeNumber, -182);
		episodeNumber.text = subTitle[0];

		// The second entry is optional. Without it, title keeps its earlier text and does not
		// move.
		if (subTitle.Count > 1)
		{
			moveTitleTextByX(title, 214);
			title.text = subTitle[1];
		}

		GameUtility.Replay(titleAnimation, null);
	}

	/// <summary>
	/// サブタイトルの非表示
	/// </summary>
	public void ResetSubTitle()
	{
		title.text = string.Empty;
		episodeNumber.text = string.Empty;
		// Clearing the handlers keeps a pending title handler from firing after the subtitle is
		// removed.
		OnTitleAnimationFinished = null;
		titleAnimation.gameObject.SetActive(false);
	}

	/// <summary>
	/// タイトルテキスト対象をXに動かしてフェードさせる
	/// </summary>
	/// <param name="textArea">対象のテキストエリア</param>
	/// <param name="x">X座標</param>
	private void moveTitleTextByX(Text textArea, int x)
	{
		// The fade from alpha 0 to 1 and the relative linear move both take 0.7 seconds, so the
		// text slides in while it appears.
		textArea.canvasRenderer.SetAlpha(0f);
		textArea.CrossFadeAlpha(1f, 0.7f, false);
		iTween.MoveBy(
						textArea.gameObject,
						iTween.Hash(
							"x", x,
							"time", 0.7f,
							"easeType", iTween.EaseType.linear));
	}

	/// <summary>
	/// 発言者名
	/// </summary>
	/// <param name="name">名前</param>
	public void SpeakerName(string name)
	{
		// The name is only stored here. It reaches the screen in startText, when the body text
		// starts.
		currentSpeaker = name;
	}

	/// <summary>
	/// 発言者を表示する
	/// </summary>
	private void speakerName()
	{
		speakerText.text = currentSpeaker;
	}

	/// <summary>
	/// 文章を設定する
	/// </summary>
	/// <param name="text">表示する文章</param>
	public void Text(string text)
	{
		// The window is cleared so the previous line is not shown while the window opens. Typing
		// appends to this empty text.
		currentText = text;
		windowText.text = string.Empty;
	}

	/// <summary>
	/// テキストをリセットする
	/// </summary>
	private void resetText()
	{
		speakerText.text = string.Empty;
		windowText.text = string.Empty;
	}

	/// <summary>
	/// テキストを開始する
	/// </summary>
	private void startText()
	{
		speakerName();
		// Stopping first keeps two typing coroutines from appending to the same text.
		// OnTextAnimationFinished is raised right after typing begins, not when it ends.
		StopAllCoroutines();
		StartCoroutine(showTextByOrder());
		if (OnTextAnimationFinished != null)
		{
			OnTextAnimationFinished();
		}
	}

	/// <summary>
	/// 順番でテキストを表示する
	/// </summary>
	/// <returns>コルーチンイテレータ</returns>
	private IEnumerator showTextByOrder()
	{
		// One character is appended per textSpeed seconds, so 40 characters at Normal (0.05) take
		// about 2 seconds.
		foreach (char word in currentText)
		{
			windowText.text += word;
			yield return new WaitForSeconds(textSpeed);
		}

		TextUpdated();
	}

	/// <summary>
	/// テキストを全て表示する
	/// </summary>
	public void ShowText()
	{
		// Stopping the coroutine keeps it from appending more characters and calling TextUpdated a
		// second time after the full text is set.
		StopAllCoroutines();
		windowText.text = currentText;
		TextUpdated();
	}

	/// <summary>
	/// テキストの更新が完了した場合の処理
	/// </summary>
	private void TextUpdated()
	{
		if (OnTextUpdate != null)
		{
			OnTextUpdate();
		}

		// The waiting triangle is shown only while the text window is active in the hierarchy.
		if (textWindowAnimation.gameObject.activeInHierarchy)
		{
			textTriangleAnimation.gameObject.SetActive(true);
			GameUtility.Replay(textTriangleAnimation, null);
		}
	}

	/// <summary>
	/// 画面をリセットする
	/// </summary>
	public void Refresh()
	{
		// Stops effects, voice and every coroutine on this component (typing and WaitForFrame),
		// and hides the title background and the triangle. Text, characters and the background
		// image are left as they are.
		effecter.StopPrevious();
		SoundManager.Instance.StopVoice();
		StopAllCoroutines();
		titleBackgroundImage.gameObject.SetActive(false);
		textTriangleAnimation.Pause();
		textTriangleAnimation.gameObject.SetActive(false);
	}
}
