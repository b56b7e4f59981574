/*
 * One carousel entry for a lesson, showing a thumbnail loaded through the shared task queue, the
 * name, a lock frame and a help button that opens the rule popup. Pickup enlarges the node, shows
 * name and help for unlocked lessons and raises OnPickup. RemovePickup shrinks it and hides both.
 * SetData reapplies whichever state IsPickuped holds.
 */
using System;
using Donuts;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;
using Donuts.ModelExtensions;
using NetworkModel;

public class PrivateLessonSelectNode : CarouselNode
{
	[SerializeField] private RectTransform rectTransform;
	[SerializeField] private LayoutElement size;
	[SerializeField] private Image unknownFrame;
	[SerializeField] private RawImage thumbnail;
	[SerializeField] private Button help;
	[SerializeField] private Text lessonName;
	

	/// <summary>
	/// Applied as the preferred width and height of the LayoutElement.
	/// </summary>
	private readonly Vector2 PickupSize = new Vector2(356, 207);
	private readonly Vector2 DefaultSize = new Vector2(231.4f, 134.55f);

	private NetworkModel.Training trainingData;
	private bool isLock = false;

	public Vector2 NodeSize { get { return this.rectTransform.sizeDelta; } }
	public bool IsPickuped { get; private set; }

	public event Action<NetworkModel.Training> OnPickup;
	public event Action<NetworkModel.Training> OnTap;

	public void SetData(NetworkModel.Training data, TaskQueue task)
	{
		this.trainingData = data;
		this.isLock = data.isLock;
		this.unknownFrame.gameObject.SetActive(data.isLock);
		task.EnqueueLoadTexture(string.Format("private_lesson_thumbnail_{0:D2}.png", data.trainingId), (t) => this.thumbnail.texture = t);
		this.lessonName.text = data.name;
		// OnTap is called with no null check, so a handler must be attached; PrivateLessonSelect
		// attaches one before SetData.
		this.Button.onClick.AddListener(() => this.OnTap(data));
		this.help.AddTapSE().onClick.AddListener(() => 
		{
			BasePopUp<PrivateLessonRulePopup>.CreateInstance(popup =>
			{
				popup.SetData(data.trainingId, data.ruleNum);
				popup.Show();
			});
		});
		
		// A new node has IsPickuped false, so this normally applies the small default size.
		if (this.IsPickuped)
		{
			this.Pickup();
		}
		else
		{
			this.RemovePickup();
		}
	}

	public override void Pickup()
	{
		// Locked nodes grow but keep name and help hidden.
		if (!this.isLock)
		{
			this.lessonName.transform.parent.gameObject.SetActive(true);
			this.help.gameObject.SetActive(true);
		}
		this.size.preferredWidth = this.PickupSize.x;
		this.size.preferredHeight = this.PickupSize.y;
		this.IsPickuped = true;
		if (OnPickup != null)
		{
			OnPickup(this.trainingData);
		}
	}

	public override void RemovePickup()
	{
		this.lessonName.transform.parent.gameObject.SetActive(false);
		this.help.gameObject.SetActive(false);
		this.size.preferredWidth = this.DefaultSize.x;
		this.size.preferredHeight = this.DefaultSize.y;
		this.IsPickuped = false;
	}

	public bool IsSameNode(NetworkModel.Training data)
	{
		// Nodes match on trainingId alone.
		return this.trainingData.trainingId == data.trainingId;
	}
}
