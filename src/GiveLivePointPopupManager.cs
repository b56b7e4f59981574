/*
 * Fills the give-live-point popup from LivePointPopup data and a caller-supplied name. The icon is
 * a fixed file loaded asynchronously by ResourceManager and assigned whenever it arrives.
 */
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class GiveLivePointPopupManager : MonoBehaviour
{
	private const string IconFileName = "nnlive_icon_01.png";

	[SerializeField]
	private Text title;

	[SerializeField]
	private Text description;

	[SerializeField]
	private RawImage livePointIcon;

	[SerializeField]
	private Text livePointName;

	[SerializeField]
	private Text livePointNum;

	public void Initialize(LivePointPopup data, string name)
	{
		title.text = data.title;
		description.text = data.description;
		SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(IconFileName, tex => livePointIcon.texture = tex);
		livePointName.text = name;
		livePointNum.text = data.livePointNum.ToString("×　#,0");
	}
}
