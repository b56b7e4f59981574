/*
 * Keeps several rows of command buttons, shows one row at a time, and plays a shared sprite effect
 * over whichever button is tapped. AddButtonGroup queues one prefab instantiation per callback,
 * then a final step that registers the collected list, so a group is added only after all its
 * buttons exist. Pop, Remove, ToggleAll and SwitchGroup act on the row at CurrentIndex, and
 * alignGroup recenters a row whenever it is added or loses a button. A button's BeforeAnimation
 * blocks input and replays the sprite; the sprite's finish handler unblocks input and fires that
 * button's AfterAnimation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Donuts.Collections;

public class ButtonGroupManager : MonoBehaviour
{
	private enum SsSpriteIndex
	{
		Icon = 1,
		Label,
		Background,
		Outline = 5,
	}

	// この値が基本形
	private const int ButtonWidth = 152;
	/// <summary>
	/// Offset added to the tapped button's world position to place the effect sprite.
	/// </summary>
	private readonly Vector3 AnimationPositionDiff = new Vector3(-78.0f, 52.0f, 0.0f);

	[SerializeField]
	private SsSprite ssSprite;

	/// <summary>
	/// The outer index is the group index used by CurrentIndex, SwitchGroup, showGroup and
	/// hideGroup; inner order sets left-to-right layout in alignGroup.
	/// </summary>
	private List<List<CommandButton>> buttonGroupList = new List<List<CommandButton>>();

	public List<List<CommandButton>> Group
	{
		get { return buttonGroupList; }
	}

	public int CurrentIndex { get; private set; }


	private void Start()
	{
		// 親側のテクスチャがない場合はNullを発行
		ssSprite.SetTextureAtIndex((int)SsSpriteIndex.Icon, null);
		ssSprite.SetTextureAtIndex((int)SsSpriteIndex.Label, null);
	}

	public void AddButtonGroup(TaskQueue queue, params Action<CommandButton>[] callbacks)
	{
		var buttons = new List<CommandButton>();

		foreach (Action<CommandButton> callback in callbacks)
		{
			// tmp
			Action<CommandButton> _callback = callback;

			// Each button is created asynchronously by the queue; this callback parents it here
			// and appends it to the shared list before running its own callback.
			queue.EnqueueInstantiatePrefab<CommandButton>("Button/CommandButton", (button) =>
			{
				button.BeforeAnimation += beforeAnimation(button);
				button.transform.SetParent(transform);
				buttons.Add(button);

				// 個別のコールバック呼び出し(setCommandButtonの呼び出し)
				_callback(button);
			});
		}

		// This step is queued after the instantiation steps above, so by the time it runs the list
		// holds every created button; queue.Next() lets the queue continue.
		queue.Enqueue(() =>
		{
			addButtonGroup(buttons);
			queue.Next();
		});
	}

	private void addButtonGroup(List<CommandButton> group)
	{
		buttonGroupList.Add(group);
		alignGroup(group);

		// 最初のみ表示
		if (buttonGroupList.Count == 1)
		{
			// Runs only when the first group is added; later groups stay hidden, since
			// CommandButton hides itself in Awake, until SwitchGroup shows them.
			showGroup(CurrentIndex);
		}
	}

	public void Pop()
	{
		// Removes the last button of the current group, so that group must not be empty.
		var buttonGroup = buttonGroupList[ CurrentIndex ];

		Remove(buttonGroup[buttonGroup.Count - 1]);
	}

	public void Remove(CommandButton button)
	{
		buttonGroupList[ CurrentIndex ].Remove(button);
		alignGroup(buttonGroupList[ CurrentIndex ]);

		Destroy(button.gameObject);
	}

	private Action beforeAnimation(CommandButton button)
	{
		return () =>
		{
			// SSをCommandButtonの位置に表示
			ssSprite.AnimationFinished = _ =>
			{
				// The finish handler is replaced on every tap, so only the most recently tapped
				// button receives its AfterAnimation.
				button.PlayAnimationCallback();
				InputBlocker.Instance.Release();
			};

			// Input stays blocked from here until the sprite finishes playing.
			InputBlocker.Instance.Block();
			// ボタンのエフェクトが見えなくなるといけないのでy軸補正
			ssSprite.transform.position = button.transform.position + AnimationPositionDiff;
			GameUtility.Replay(ssSprite);
			button.Hide();
		};
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void ToggleAll(bool isEnabled)
	{
		buttonGroupList[ CurrentIndex ].ForEach(button =>
		{
			button.IsEnabled = isEnabled;
		});
	}

	public void EnableAll()
	{
		ToggleAll(true);
	}

	public void DisableAll()
	{
		ToggleAll(false);
	}

	public void SwitchGroup(int groupIndex)
	{
		// The old row is hidden before the new one is shown and only then is CurrentIndex updated;
		// switching to the current index hides and reshows the same row.
		hideGroup(CurrentIndex);
		showGroup(groupIndex);
		CurrentIndex = groupIndex;
	}

	private void showGroup(int groupIndex)
	{
		foreach (CommandButton button in buttonGroupList[groupIndex])
		{
			button.Show();
		}
	}

	private void hideGroup(int groupIndex)
	{
		foreach (CommandButton button in buttonGroupList[groupIndex])
		{
			button.Hide();
		}
	}

	private void alignGroup(List<CommandButton> group)
	{
		// ButtonWidth / 2 is integer 76, so three buttons start at -152 and sit at -152, 0, 152,
		// and two sit at -76, 76, keeping the row centered on zero.
		float pos = -(ButtonWidth / 2) * (group.Count - 1);

		foreach (CommandButton button in group)
		{
			button.transform.SetLocalPosition(pos, 0);
			pos += ButtonWidth;
		}
	}

	public void MoveRight()
	{
		// Shifts the whole manager right by half a button width, 76 units.
		transform.AddPositionX(ButtonWidth / 2);
	}
}
