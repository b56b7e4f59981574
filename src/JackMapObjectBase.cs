/*
 * Shared base for map lines and sites: it places the object at its site's master position and
 * picks sprites[imageType].Sprites[team], so subclasses must set imageType and both teams before
 * calling initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using NetworkModel;

public class JackMapObjectBase : MonoBehaviour
{
	[Serializable]
	protected struct SpriteContainer
	{
		[SerializeField]
		public Sprite[] Sprites;
	}

	[SerializeField]
	protected JackMapManager manager;

	[SerializeField]
	protected Image image;
	[SerializeField]
	protected SpriteContainer[] sprites;

	/// <summary>
	/// Lines never set imageType, so they use row 0.
	/// </summary>
	protected int imageType;
	protected long prevTeam;
	protected long nowTeam;

	public bool IsChanged { get { return prevTeam != nowTeam; } }

	protected virtual void initialize(NetworkModel.SiteInfo site)
	{
		transform.SetLocalPosition(site.Master.PositionX, site.Master.PositionY);

		ChangeNowSprite();
	}

	public void ChangeSprite(long teamId)
	{
		image.sprite = sprites[imageType].Sprites[teamId];
	}

	public void ChangePrevSprite()
	{
		ChangeSprite(prevTeam);
	}

	public void ChangeNowSprite()
	{
		ChangeSprite(nowTeam);
	}
}
