/*
 * A carousel node for one character. While near the pickup, it paints its own texture onto the
 * pickup's left or right image, fading with distance. Pickup fills the info panel and enables or
 * disables the manager's decide button, depending on whether library info exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using NetworkModel;

public class LibraryNode : CarouselNode
{
	/// <summary>
	/// Within DistMax horizontally of the pickup, the node tints a side image; within HideDist, its
	/// own image is hidden.
	/// </summary>
	private const float DistMax = 205.9f;
	private const float HideDist = 50f;

	[SerializeField] private RawImage image;
	[SerializeField] private Material material;
	[SerializeField] private LibraryPickupChara pickupChara;

	[SerializeField] private GameObject infoNew;
	[SerializeField] private Text infoName;
	[SerializeField] private Text infoValue;

	private LibraryManager manager;
	private LibraryCharacter info;
	private Transform targetTrans;
	private Transform selfTrans;

	public CharacterMaster Master { get; private set; }

	private void Start()
	{
		targetTrans = pickupChara.transform;
		selfTrans = transform;
	}

	private void Update()
	{
		var dist = selfTrans.position.x - targetTrans.position.x;
		var absDist = Mathf.Abs(dist);
		image.enabled = absDist > HideDist;

		if (absDist < DistMax)
		{
			// Nodes left of the pickup (negative dist) draw on Left, others on Right.
			var onPickupImage = dist < 0 ? pickupChara.Left : pickupChara.Right;
			onPickupImage.texture = image.texture;
			onPickupImage.material = material;
			// Alpha falls linearly with distance: absDist 103 gives 1 - 103/205.9, about 0.5.
			onPickupImage.color = new Color(1, 1, 1, 1 - (absDist / DistMax));
		}
	}

	public void Initialize(LibraryManager manager, TaskQueue task, CharacterMaster master, LibraryCharacter info)
	{
		this.manager = manager;
		this.info = info;
		Master = master;

		task.EnqueueLoadTexture(CardMaster.GetStandUpIllustFileName(master.CharaNormalImageId), tex => image.texture = tex);
		// When info exists, the field itself is set to null, so both the node and the side images
		// it paints use no material.
		if (info != null)
			material = null;
		image.material = material;
	}

	public override void Pickup()
	{
		// Without info, the panel shows secret text with no new badge and the decide button is
		// disabled.
		if (info == null)
		{
			infoNew.SetActive(false);
			infoName.text = MessageManager.GetMessage(MessageID.LibrarySecretName);
			infoValue.text = MessageManager.GetMessage(MessageID.LibrarySecretNickName) + "\n"
				+ MessageManager.GetMessage(MessageID.LibrarySecretAge);
			manager.DecideButton.Disable();
		}
		else
		{
			infoNew.SetActive(info.newFlg);
			infoName.text = Master.CharacterName;
			infoValue.text = Master.Nickname + "\n" + MessageManager.GetMessage(MessageID.LibraryAge, Master.Age);

			manager.DecideButton.Enable();
		}
	}
}
