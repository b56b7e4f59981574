/*
 * Circular tab node for the friend menu. Each tab index picks a Setting from the inspector array
 * that gives its content manager, title, font sizes and label position. Switching the tab on or
 * off shows or hides that content.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FriendMenuNode : CircleTabListMenuNode
{
	[Serializable]
	public class Setting
	{
		public FriendContentManager ContentManager;

		[Multiline]
		public string Title;
		public int ActiveTextSize;
		public int DeactiveTextSize;

		public Vector2 Position;
	}

	[SerializeField]
	Setting[] settings;

	public FriendContentManager ContentManager { get; private set; }

	public override void SetData( TabListSceneBase manager, TaskQueue task, TabListMenuData data, int index )
	{
		base.SetData(manager, task, data, index);
		// The index must be within settings, one entry per tab.
		var setting = settings[index];

		ContentManager = setting.ContentManager;

		var title = setting.Title;
		// Both labels share the title and position. Only the font size differs between the active
		// and inactive states.
		deactiveText.text = title;
		activeText.text = title;

		activeText.fontSize = setting.ActiveTextSize;
		deactiveText.fontSize = setting.DeactiveTextSize;

		var pos = setting.Position;
		deactiveText.rectTransform.anchoredPosition = pos;
		activeText.rectTransform.anchoredPosition = pos;
	}

	public override void SetActive( bool isActive )
	{
		base.SetActive( isActive );
		// SetData must run first. Otherwise ContentManager is null.
		ContentManager.SetActive( isActive );
	}
}
