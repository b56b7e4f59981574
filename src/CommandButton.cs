/*
 * A command button with a colored sprite set, a title icon and label, notice and full markers, and
 * a two-phase tap animation. Most Set methods pick icon and label through ChangeType and then
 * LoadOnTap, which routes a tap through BeforeAnimation, played by the owning group, and loads the
 * scene from AfterAnimation. The battle button instead posts a request and starts the animation
 * only on success. Buttons start hidden from Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using Donuts.Network;

public class CommandButton : UnitButton
{
	public enum Color
	{
		Green,
		Blue,
		Red,
	}
	
	[SerializeField]
	private RawImage icon;

	[SerializeField]
	private Text label;

	[SerializeField]
	private Image notify;

	/// <summary>
	/// normalSprites and pressedSprites are indexed by Color, so each needs entries in Green, Blue,
	/// Red order.
	/// </summary>
	[SerializeField]
	private Sprite[] normalSprites;

	[SerializeField]
	private Sprite[] pressedSprites;

	[SerializeField]
	private Image full;

	public Color CurrentColor { get; private set; }

	public event System.Action BeforeAnimation;
	public event System.Action AfterAnimation;

	protected override void Awake()
	{
		base.Awake();
		Hide();
	}

	public static void CreateInstance(System.Action<CommandButton> callback)
	{
		ResourceManager.Instance.InstantiatePrefab<CommandButton>(
			"Button/CommandButton",
			button => { callback(button); }
		);
	}

	public void ChangeColor(Color color)
	{
		CurrentColor = color;
		// The matching pressed sprite goes into the button's sprite state so the press shows it.
		button.image.sprite = normalSprites[(int)color];
		button.ChangeSpriteState(pressedSprites[(int)color]);
	}

	public void ToggleHighlight(bool isHighlight = true)
	{
		if (isHighlight)
		{
			button.image.sprite = pressedSprites[(int)CurrentColor];
		}
		else
		{
			button.image.sprite = normalSprites[(int)CurrentColor];
		}
	}

	public void ChangeType(Title iconType, MessageID type)
	{
		int num = (int)iconType;
		string texURL = "icon_title_";

		// 項目追加時のためにif文にはなっているが、10000を超える場合は10000の位＝カテゴリを表す
		if (num > 10000)
		{
			// Example: 10012 gives "icon_title_1001_2.png"; 10000 or less is used whole, so 5
			// gives "icon_title_5.png".
			texURL = texURL + (num / 10) + "_" + (num % 10);
		}
		else
		{
			texURL = texURL + num;
		}

		texURL = texURL + ".png";
		// The icon arrives asynchronously while the label below is set at once.
		ResourceManager.Instance.LoadTexture(texURL, (Texture2D tex) =>
		{
			icon.texture = tex;
			icon.SetNativeSize();
		});

		label.text = MessageManager.GetMessage(type);
	}

	public void PlayAnimation()
	{
		if (BeforeAnimation != null)
		{
			BeforeAnimation();
		}
	}

	public void PlayAnimationCallback()
	{
		if (AfterAnimation != null)
		{
			AfterAnimation();
		}
	}

	public void LoadOnTap(Scene scene, ISceneLoadParameter p = null, bool forceReload = false)
	{
		// Handlers accumulate on each call, so LoadOnTap should run once per button.
		ButtonTapped += PlayAnimation;
		AfterAnimation += () =>
		{
			// If the load is aborted the button shows again, undoing the hide done by the group's
			// BeforeAnimation.
			SceneManager.Instance.OnAbortLoad += Show;
			SceneManager.Instance.LoadScene(scene, p, false, forceReload);
		};
	}

	public void ToggleNotify(bool isActive)
	{
		notify.gameObject.SetActive(isActive);
	}

	public void SetFullIcon(bool isActive)
	{
		full.gameObject.SetActive(isActive);
	}

	// CommandButton.SetType
	public void SetGacha()
	{
		ChangeType(Title.Gacha, MessageID.ButtonLabelGacha);
		LoadOnTap(Scene.Gacha);
	}

	public void SetUnitEdit()
	{
		ChangeType(Title.UnitSelect, MessageID.ButtonLabelUnitEdit);
		LoadOnTap(Scene.UnitEdit);
	}

	public void SetRanking()
	{
		ChangeType(Title.Ranking, MessageID.ButtonLabelRanking);
		ButtonTapped += () =>
		{
			WebViewManager.Instance.Open(WebViewID.Ranking);
		};
	}

	public void SetPresentBox()
	{
		ChangeType(Title.Present, MessageID.ButtonLabelPresentBox);
		LoadOnTap(Scene.Present);
	}

	public void SetFriend()
	{
		ChangeType(Title.FriendTop, MessageID.ButtonLabelFriend);
		LoadOnTap(Scene.Friend);
	}

	public void SetFriendSearch()
	{
		ChangeType(Title.FriendTop, MessageID.ButtonLabelFriendSearch);
		LoadOnTap(
			Scene.Friend,
			new FriendTopLoadParameter(FriendTopManager.Type.Search)
		);
	}

	public void SetScenario(string fileName, AdvPlayer.SkipType skipType, System.Action callback)
	{
		ChangeType(Title.ScenarioTop, MessageID.ButtonLabelEpisode);
		ButtonTapped += () =>
		{
			AdvPlayer.CreateInstance(fileName, player =>
			{
				player.Finish += callback;
				player.AutoDestroy = false;
				player.Play(true, true, true, skipType);
			});
		};
	}

	public void SetUserBattle(System.Func<long> getUserId, long collectionItemId = 0)
	{
		ChangeType(Title.BattleStage, MessageID.ButtonLabelBattle);
		ButtonTapped += () =>
		{
			// CPが足りない場合も、対戦アイテムの数は表示してあげたいのでここで制御
			if (SingletonBase<Player>.Instance.GetMainUnit().GetTotalCost() > SingletonBase<Player>.Instance.GetCurrentCharisma())
			{
				// The cost check runs before any request, so an unaffordable battle opens the
				// recovery popup instead.
				ItemUseListPopup.CreateCpRecoveryItemPopup();
			}
			else
			{
				userBattleConnection(getUserId(), collectionItemId);
			}
		};
	}

	private void userBattleConnection(long userId, long collectionItemId)
	{
		// Gauge updates pause during the request and resume on error; the success path doesn't
		// resume them here.
		StatusGauges statusGauges = GameObject.Find("UserStatusGauges").GetComponent<StatusGauges>();
		statusGauges.StopUpdate();

		ApiClient apiClient = SingletonBase<ApiClient>.Instance;

		var request = apiClient.MakeRequest<NetworkModel.ResUserBattleResult>(
			new StringParam<long>("enemyId", userId),
			new StringParam<long>("collectionItemId", collectionItemId)
		);

		request.OnError += res =>
		{
			statusGauges.StartUpdate();
		};

		request.OnSuccess += res =>
		{
			// The user status from the result is applied before the animation starts.
			res.battle.result.userStatus.Apply();

			// UserBattleとFriendTopが被っているが、今のところほとんど変わらないのでこのまま
			AfterAnimation += () =>
			{
				// The scene load waits on AfterAnimation, so it starts only once the effect sprite
				// finishes.
				var p = new BattleLoadParameter(
					res,
					BattleManager.Type.User
				);

				SceneManager.Instance.LoadScene(
					Scene.Battle,
					p
				);
			};
			// PlayAnimation raises BeforeAnimation, which starts the group's effect.
			PlayAnimation();
		};

		// The request runs as a coroutine on this button, so it needs the GameObject active.
		StartCoroutine(request.Connect());
	}

	public void SetCheckAll(bool isOn = true)
	{
		// Only the look is set here; no tap action is added.
		ChangeColor(Color.Blue);
		ChangeType(Title.CheckMark, isOn ? MessageID.ButtonLabelCheckAll : MessageID.ButtonLabelUncheckAll);
	}

	public void SetEventGacha()
	{
		ChangeType(Title.EventGacha, MessageID.ButtonLabelEventGacha);
		ButtonTapped += () =>
		{
			SceneManager.Instance.LoadScene(Scene.EventBoxGacha);
		};
	}
}
