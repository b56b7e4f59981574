/*
 * Place button for song select. It loads its normal and active sprites through the task queue. On
 * tap, it stores the place id in the session (the unit select screen reads it as
 * LiveStagePlaceId), changes the background and tune display, refreshes each chart node's jacket
 * cover, and becomes the only selected button among otherButtons.
 */
using Donuts.Common;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class SongSelectPlaceButton : MonoBehaviour
{
	[SerializeField]
	private SongSelectPlaceButton[] otherButtons;

	[SerializeField]
	private MultiPanicTuneDisplay multiPanicTuneDisplay;

	[SerializeField]
	private Carousel carousel;

	[SerializeField]
	private Button button;

	[SerializeField]
	private GameObject triangle;

	public void Initialize(TaskQueue task, ExlivePanicRuleMaster place)
	{
		task.EnqueueLoadTexture(place.ButtonPath, delegate(Texture2D tex)
		{
			this.button.image.sprite = tex.ToSprite(null);
			this.button.image.SetNativeSize();
		});
		task.EnqueueLoadTexture(place.ButtonPathActive, delegate(Texture2D tex)
		{
			Sprite active = tex.ToSprite(null);
			// The active texture becomes the button's second sprite state.
			this.button.ChangeSpriteState(null, active, null);
		});
		this.button.onClick.AddListener(delegate
		{
			SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStagePlaceId, place.Id);
			SingletonMonoBehaviour<BackgroundManager>.Instance.SetBackground(place.BgPath, null);
			this.multiPanicTuneDisplay.Change(place);
			this.carousel.Nodes.ForEach(delegate(CarouselNode n)
			{
				((ChartNode)n).UpdateJacketCover();
			});
			this.otherButtons.ForEach(delegate(SongSelectPlaceButton b)
			{
				b.SetSelected(false);
			});
			this.SetSelected(true);
		});
		this.button.AddTapSE();
	}

	/// <summary>
	/// A selected button can't be tapped again and shows its triangle marker.
	/// </summary>
	public void SetSelected(bool isActive)
	{
		this.button.interactable = !isActive;
		this.triangle.SetActive(isActive);
	}
}
