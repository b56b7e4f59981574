/*
 * One carousel entry for a background. It loads its texture through the task queue and tints the
 * image white while picked up and gray otherwise. A tap reports the background id only while the
 * node is picked up.
 */
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背景ノード.
/// </summary>
public class SelectBackgroundNode : CarouselNode
{
	[SerializeField] private RawImage image;

	private NetworkModel.Background background;
	private System.Action<long> onDecide;

	public bool IsPickuped { get; private set; }

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initiallize(TaskQueue queue, NetworkModel.Background background, System.Action<long> onDecide)
	{
		this.background = background;
		this.onDecide = onDecide;
		queue.EnqueueLoadTexture(background.filename, t => image.texture = t);
		// Every node starts unselected; pickup state changes only through Pickup and RemovePickup.
		RemovePickup();
	}
	/// <summary>
	/// 選択状態にする.
	/// </summary>
	public override void Pickup()
	{
		image.color = Color.white;
		IsPickuped = true;
	}
	/// <summary>
	/// 選択状態を解除する.
	/// </summary>
	public override void RemovePickup()
	{
		image.color = Color.gray;
		IsPickuped = false;
	}
	/// <summary>
	/// タップ時処理.
	/// </summary>
	public void OnTap()
	{
		// Taps on a node that is not picked up are ignored.
		if (IsPickuped)
		{
			onDecide(background.id);
		}
	}
}
