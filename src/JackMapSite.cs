/*
 * One map node: SetData takes its teams and type from the site info, where the type both indexes
 * the sprite rows and maps to Home 0, Normal 1 or Boss 2. Tapping requests the site detail, then
 * either reloads the map, if the server reports a map update, or opens the detail popup.
 * ShowRipple and ShowAttackIcon are driven by the map manager's intro and reveal steps.
 */
using UnityEngine;
using UnityEngine.UI;

using NetworkModel;

public class JackMapSite : JackMapObjectBase
{
	public enum Type
	{
		Home,
		Normal,
		Boss
	}


	[SerializeField]
	Button button;
	[SerializeField]
	Image ripple;
	[SerializeField]
	Image flag;
	[SerializeField]
	SpriteContainer[] flagSprites;
	[SerializeField]
	GameObject attackIcon;
	[SerializeField]
	Animation updateAnimation;
	[SerializeField]
	Animation siteAnimation;

	public Button Button { get { return button; } }
	public Animation UpdateAnimation { get { return updateAnimation; } }

	public Type SiteType { get { return (Type)Site.Master.Type; } }

	public NetworkModel.SiteInfo Site { get; private set; }


	public void SetData(NetworkModel.SiteInfo site)
	{
		Site = site;
		prevTeam = site.prevTeam;
		nowTeam = site.nowTeam;
		imageType = site.Master.Type;

		initialize(site);

		image.SetNativeSize();

		// The flag sprite is read for every site but shown only on a Home site.
		flag.sprite = flagSprites[imageType].Sprites[site.nowTeam];
		flag.SetNativeSize();
		flag.gameObject.SetActive(SiteType == Type.Home);

		// Boss buttons start disabled; the manager's showBossInfo later sets them to whether the
		// boss window is open.
		button.interactable = (SiteType != Type.Boss);
		button.onClick.AddListener(() => {
			var request = Donuts.Common.SingletonBase<Donuts.Network.ApiClient>.Instance
				.MakeRequest<NetworkModel.ResJackMapDetail>(new Donuts.Network.StringParam<long>("siteId", Site.siteId));
			request.OnSuccess += showPopup;
			StartCoroutine(request.Connect());
		});
		button.AddTapSE();
	}

	void showPopup(NetworkModel.ResJackMapDetail data)
	{
		if (data.eventInfo.IsMapUpdated) {
			SceneManager.Instance.LoadScene(Scene.JackMap, null, false, true);
			return;
		}

		BasePopUp<JackMapPopup>.CreateInstance(popup => {
			var queue = new TaskQueue();

			popup.UpdateTitle(Site.Master.Name);
			popup.GetComponentInChildren<JackMapPopupManager>().SetData(queue, Site, data);

			queue.Enqueue(popup.Show);
			queue.Start();
		}, PopUpAlphaType.Light);
	}

	public void ShowRipple()
	{
		ripple.gameObject.SetActive(true);
		// The ripple keeps the previous team's sprite while the site image switches to team 0.
		ripple.sprite = sprites[imageType].Sprites[prevTeam];
		ChangeSprite(0);
	}

	public void ChangeRippleSprite()
	{
		ripple.sprite = sprites[imageType].Sprites[nowTeam];
	}

	public void ShowAttackIcon(long teamId)
	{
		if (SiteType == Type.Normal) {
			flag.gameObject.SetActive(false);

			attackIcon.SetActive(Site.CanAttack(teamId));

			if (Site.isHeat) {
				siteAnimation.Play(1);
			}
			else {
				siteAnimation.PlayDefault();
			}
		}
	}
}
