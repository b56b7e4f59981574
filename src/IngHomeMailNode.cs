using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mail notice in the home screen's bottom menu: the count of unread mails and the face of the
/// sender of the newest one. The menu removes it once every mail is read.
/// </summary>
public class IngHomeMailNode : IngHomeBottomMenuNodeBase
{
	[SerializeField] private Text newMailNum;
	[SerializeField] private RawImage senderImage;

	public override void Initialize(ResIngHomeMain res, TaskQueue task)
	{
		base.Initialize(res, task);

		var unread = res.mailList.Where(m => m.unread).OrderByDescending(m => m.recieveTime).ToList();
		newMailNum.text = unread.Count.ToString();
		senderImage.gameObject.SetActive(unread.Any());
		if (unread.Any())
		{
			task.EnqueueLoadTexture(unread[0].CharacterMaster.GetCharacterFaceWithNameFileName(), t => senderImage.texture = t);
		}
	}
}
