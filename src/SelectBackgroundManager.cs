/*
 * Builds the background choice carousel from a template node, with one clone per background the
 * player owns. Choosing a node saves its id to the save data, applies the background and closes
 * the selector. Tapping the overlay also closes it.
 */
using System.Collections.Generic;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背景選択マネージャ.
/// </summary>
public class SelectBackgroundManager : MonoBehaviour
{
	[SerializeField] private Carousel carousel;
	[SerializeField] private SelectBackgroundNode nodeBase;
	[SerializeField] private Button overlay;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize(TaskQueue queue)
	{
		overlay.onClick.AddListener(() =>
		{
			gameObject.SetActive(false);
		});
		var nodeList = new List<SelectBackgroundNode>();
		foreach (var background in Player.Instance.Backgrounds)
		{
			var node = Instantiate(nodeBase);
			node.Initiallize(queue, background, (id) =>
			{
				gameObject.SetActive(false);
				SaveManager.SetInt(SaveKey.BackgroundID, (int)id);
				BackgroundManager.Instance.SetBackground(Player.Instance.GetBackgroundFileName());
			});
			nodeList.Add(node);
		}
		// The template is destroyed after cloning so it is not part of the carousel. Because
		// nodeBase is gone, Initialize cannot run a second time.
		Destroy(nodeBase.gameObject);
		// The carousel starts at the first node.
		carousel.Initialize(nodeList.ToArray(), 0);
	}
}
