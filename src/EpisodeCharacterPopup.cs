using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Menu listing the characters who appear in the picked episodes: main characters first, then
/// supporting ones, each once.
/// </summary>
public class EpisodeCharacterPopup : MenuBase
{
	[SerializeField] private EpisodeCharacterIcon iconBase;
	[SerializeField] private Transform mainContent;
	[SerializeField] private Transform subContent;

	private readonly List<EpisodeCharacterIcon> icons = new List<EpisodeCharacterIcon>();

	public void Show(IEnumerable<ScenarioMaster> masters)
	{
		icons.ForEach(i => Destroy(i.gameObject));
		icons.Clear();

		var mainIds = masters.SelectMany(m => m.MainCharacterIds).Distinct().ToList();
		// A character who is main in one episode and sub in another is listed as main.
		var subIds = masters.SelectMany(m => m.SubCharacterIds).Distinct().Where(id => !mainIds.Contains(id)).ToList();

		InputBlocker.Instance.Block();
		var queue = new TaskQueue();
		mainIds.ForEach(id => addIcon(queue, id, false, mainContent));
		subIds.ForEach(id => addIcon(queue, id, true, subContent));
		queue.Enqueue(() =>
		{
			base.Show();
			InputBlocker.Instance.Release();
			queue.Next();
		});
		queue.Start();
	}

	void addIcon(TaskQueue queue, long characterId, bool isSub, Transform parent)
	{
		var icon = Instantiate(iconBase);
		icon.transform.SetParent(parent, false);
		icon.Initialize(queue, characterId, isSub, null);
		icons.Add(icon);
	}
}
