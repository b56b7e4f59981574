using UnityEngine;

/// <summary>
/// A row of tabs, reached by TabLocation; exactly one tab is selected at a time. The first tab
/// starts selected.
/// </summary>
public class TabManager : MonoBehaviour
{
	[SerializeField] private TabNode[] tabs;

	public TabNode this[TabLocation location]
	{
		get
		{
			var index = (int)location;
			return index < tabs.Length ? tabs[index] : null;
		}
	}

	void Awake()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].Initialize(this);
			tabs[i].SetSelected(i == 0);
		}
	}

	public void OnSelect(TabNode selected)
	{
		foreach (var tab in tabs)
		{
			tab.SetSelected(tab == selected);
		}
	}
}
