using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The trail of layers walked through in the episode screens, starting at Home. Tapping a crumb
/// drops it and every crumb after it and runs its action, which walks to that layer again and adds
/// it back.
/// </summary>
public class BreadCrumbsManager : MonoBehaviour
{
	[SerializeField] private BreadCrumb crumbBase;
	[SerializeField] private BreadCrumb.Color color = BreadCrumb.Color.Blue;

	private readonly List<BreadCrumb> crumbs = new List<BreadCrumb>();

	/// <summary>
	/// Labels from Home to the current layer, hidden crumbs included.
	/// </summary>
	public IEnumerable<string> Labels
	{
		get { return crumbs.Select(c => c.Label); }
	}

	void Awake()
	{
		Add(MessageManager.GetMessage(MessageID.ScenarioBreadCrumbsHome), () =>
		{
			SceneManager.Instance.LoadScene(Scene.EpisodeTop);
		});
	}

	/// <summary>
	/// Adds a crumb at the end of the trail. An ignored crumb keeps its place in the trail (and in
	/// Labels) but is not shown.
	/// </summary>
	public void Add(string label, Action onTap, bool ignore = false)
	{
		var crumb = Instantiate(crumbBase);
		crumb.transform.SetParent(crumbBase.transform.parent, false);
		var index = crumbs.Count;
		crumb.Initialize(label, () =>
		{
			removeFrom(index);
			onTap();
		});
		crumb.gameObject.SetActive(!ignore);
		crumbs.Add(crumb);
		updateTypes();
	}

	void removeFrom(int index)
	{
		// Home is never removed; its action leaves the screen.
		index = Mathf.Max(index, 1);
		for (int i = crumbs.Count - 1; i >= index; i--)
		{
			Destroy(crumbs[i].gameObject);
			crumbs.RemoveAt(i);
		}
	}

	void updateTypes()
	{
		for (int i = 0; i < crumbs.Count; i++)
		{
			var type = i == 0 ? BreadCrumb.Type.Home
					 : i == crumbs.Count - 1 ? BreadCrumb.Type.Right
					 : BreadCrumb.Type.Middle;
			crumbs[i].ChangeType(type, color);
		}
	}
}
