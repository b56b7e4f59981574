/*
 * Builds one city icon on the area map. CreateCity queues loading of the SD character and the city
 * icon; the icon's callback places a type label, binds the tap and may start the entrance
 * animation. Daily cities instead show the time left until local midnight. The NewWithAnime
 * entrance hides the city and plays newAnimation with the icon texture, blocking input outside the
 * tutorial. When it finishes, it shows the tutorial pointer or releases input and raises
 * OnAnimationFinished. ShowLoopSD later destroys the entrance character image and shows the
 * looping one.
 */
using Donuts;
using Donuts.Common;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using uTools;

public class UnitCity : MonoBehaviour
{
	private enum SsSpriteIndex
	{
		Icon = 55
	}

	[SerializeField]
	private RawImage cityIcon;

	[SerializeField]
	private Button button;

	[SerializeField]
	private SsSprite newAnimation;

	[SerializeField]
	private SsSprite[] labelAnimations;

	[SerializeField]
	private RawImage sdChara;

	[SerializeField]
	private RawImage sdCharaIn;

	[SerializeField]
	private Image remainingFrame;

	[SerializeField]
	private Image[] remainingNumbers;

	[SerializeField]
	private Sprite remainingSpriteDay;

	[SerializeField]
	private Sprite remainingSpriteHour;

	[SerializeField]
	private Sprite remainingSpriteMinute;

	[SerializeField]
	private Sprite[] remainingSpriteNumbers;

	[SerializeField]
	private Text episodeName;

	[SerializeField]
	private Image labelDaily;

	/// <summary>
	/// Local position of the type label, relative to the city.
	/// </summary>
	private readonly Vector3 LabelPosition = new Vector3(0f, 129f, -1f);

	/// <summary>
	/// Offset from the city's position where the tutorial pointer appears.
	/// </summary>
	private readonly Vector2 TutorialArrowPosition = Vector2.up * 200f;

	/// <summary>
	/// Raised after the entrance animation, outside the tutorial only.
	/// </summary>
	public event Action OnAnimationFinished;

	public void CreateCity(TaskQueue task, MapIconMaster master, CityType cityType, Action tapCallback)
	{
		// The SD character and episode name are set up only outside the tutorial, when a file name
		// is given and the city is not disabled.
		if (!SingletonBase<TutorialManager>.Instance.InTutorial && !string.IsNullOrEmpty(master.SdFileName) && cityType != CityType.Disabled)
		{
			task.EnqueueLoadTexture(master.SdFileName, delegate(Texture2D tex)
			{
				this.sdChara.texture = tex;
				this.sdChara.SetNativeSize();
				// The parent is shifted by the master offsets; the episode name's parent is also
				// shifted by SdY.
				this.sdChara.transform.parent.AddLocalPosition(master.SdX, master.SdY, 0f);
				// Only New, NewWithAnime and Next cities get the position tween.
				if (cityType == CityType.New || cityType == CityType.NewWithAnime || cityType == CityType.Next)
				{
					this.sdChara.GetComponent<uTweenPosition>().enabled = true;
				}
			});
			this.episodeName.text = StoryEpisodeMaster.GetByPK(master.CityId).IdString;
			Transform parent = this.episodeName.transform.parent;
			parent.gameObject.SetActive(value: true);
			parent.AddLocalPositionY(master.SdY);
		}
		// The id is zero-padded to two digits, so CityId 3 loads "area_icon03.png".
		task.EnqueueLoadTexture("area_icon" + master.CityId.ToString("00") + ".png", delegate(Texture2D tex)
		{
			this.cityIcon.texture = tex;
			this.cityIcon.SetNativeSize();
			// The city only becomes visible once its icon has loaded.
			base.gameObject.SetActive(value: true);
			// The enum value indexes labelAnimations, so that array needs an entry for every type
			// below 7 except Daily.
			if ((int)cityType < 7 && cityType != CityType.Daily)
			{
				SsSprite ssSprite = UnityEngine.Object.Instantiate(this.labelAnimations[(int)cityType]);
				ssSprite.gameObject.SetActive(value: true);
				ssSprite.transform.SetParent(base.transform);
				ssSprite.transform.SetLocalScale(1f);
				ssSprite.transform.localPosition = this.LabelPosition;
				if (cityType == CityType.NewWithAnime)
				{
					this.showNewAnimation();
				}
			}
			if (tapCallback != null)
			{
				this.button.onClick.AddListener(delegate
				{
					// The callback runs before the tap sound is played.
					tapCallback();
					SoundManager.Instance.PlaySE(SE.ButtonTap);
				});
			}
			else
			{
				// Without a tap callback the button is disabled.
				this.button.interactable = false;
			}
		});
		if (cityType == CityType.Daily)
		{
			this.labelDaily.gameObject.SetActive(value: true);
			// Time left until the next local midnight; at 21:30 this is 150 minutes.
			TimeSpan remainTime = DateTime.Today.AddDays(1.0) - DateTime.Now;
			this.setRemainingTime((int)remainTime.TotalMinutes);
		}
	}

	private void showNewAnimation()
	{
		// The city stays hidden until the animation's finish callback reactivates it.
		base.gameObject.SetActive(value: false);
		if (!SingletonBase<TutorialManager>.Instance.InTutorial)
		{
			// Input is blocked outside the tutorial only; the finish callback releases it on the
			// same non-tutorial path.
			InputBlocker.Instance.Block();
		}
		// The entrance image copies whatever texture sdChara holds at this point.
		this.sdCharaIn.texture = this.sdChara.texture;
		this.sdCharaIn.SetNativeSize();
		this.sdCharaIn.gameObject.SetActive(value: true);
		this.sdChara.gameObject.SetActive(value: false);
		this.newAnimation.gameObject.SetActive(value: true);
		this.newAnimation.transform.SetParent(base.transform.parent);
		this.newAnimation.transform.SetLocalScale(1f);
		// The animation is moved to the city's parent at the city's local position, then shifted
		// by -1 on z.
		this.newAnimation.transform.localPosition = base.transform.localPosition;
		this.newAnimation.transform.AddPositionZ(-1f);
		this.newAnimation.SetTextureAtIndex(55, this.cityIcon.texture);
		this.newAnimation.AnimationFinished = delegate
		{
			if (SingletonBase<TutorialManager>.Instance.InTutorial)
			{
				SingletonMonoBehaviour<TutorialPointerManager>.Instance.Show((Vector2)base.transform.position + this.TutorialArrowPosition);
			}
			else
			{
				InputBlocker.Instance.Release();
				if (this.OnAnimationFinished != null)
				{
					this.OnAnimationFinished();
				}
			}
			base.gameObject.SetActive(value: true);
		};
		SoundManager.Instance.PlaySE(SE.AreaSelectShowCity);
	}

	public void ShowLoopSD()
	{
		UnityEngine.Object.Destroy(this.sdCharaIn.gameObject);
		this.sdChara.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// The largest non-zero unit is shown. For 150 minutes, Days is 0 and Hours is 2, so the hour
	/// frame is used with the number 2.
	/// </summary>
	private void setRemainingTime(long minutes)
	{
		TimeSpan timeSpan = TimeSpan.FromMinutes(minutes);
		int num;
		if (timeSpan.Days != 0)
		{
			num = timeSpan.Days;
			this.remainingFrame.sprite = this.remainingSpriteDay;
		}
		else if (timeSpan.Hours != 0)
		{
			num = timeSpan.Hours;
			this.remainingFrame.sprite = this.remainingSpriteHour;
		}
		else
		{
			num = timeSpan.Minutes;
			this.remainingFrame.sprite = this.remainingSpriteMinute;
		}
		this.remainingFrame.gameObject.SetActive(value: true);
		this.remainingFrame.SetNativeSize();
		// Pairs each digit image with the tens and ones digit of num, so 2 gives the sprites for 0
		// and 2.
		int[] array = LinqExtension.Zip(this.remainingNumbers, new int[2]
		{
			num / 10,
			num % 10
		}, delegate(Image label, int n)
		{
			label.sprite = this.remainingSpriteNumbers[n];
			return n;
		}).ToArray();
	}
}
