/*
 * A slide-in panel showing a present's name and a scrolling description. Show animates the panel
 * in and fills the data when the animation finishes. If the panel is already shown, Show updates
 * it directly. Hide animates the panel out and clears both fields afterward. Tapping the frame
 * hides it.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼント獲得品目情報.
/// </summary>
public class PresentInfo : PanelDisplayer
{
	[SerializeField] private Text header;
	[SerializeField] private MessageBar description;
	[SerializeField] private Button frameButton;

	/// <summary>
	/// The offset and duration are passed to both showPanel and hidePanel, so showing and hiding
	/// move the same way.
	/// </summary>
	private const float DiffPos = -6f;
	private const float MoveTime = 0.3f;

	private MessageBar.Config messageConfig = new MessageBar.Config(MessageBar.Mode.Loop, 
																	MessageBar.Speed.Fast, 
																	true);

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Initialize()
	{
		frameButton.AddTapSE();
		frameButton.onClick.AddListener(Hide);
		base.Initialize();
	}
	/// <summary>
	/// 表示する.
	/// </summary>
	public void Show(string name, string description)
	{
		// The header is set before the slide so the name is visible while the panel moves. The
		// description waits for the callback.
		header.text = name;
		if (!IsShowed)
		{
			showPanel(DiffPos, MoveTime, () => SetData(name, description));
		}
		else
		{
			SetData(name, description);
		}
	}
	/// <summary>
	/// 非表示にする.
	/// </summary>
	public void Hide()
	{
		if (IsShowed)
		{
			hidePanel(DiffPos, MoveTime, () => SetData(string.Empty, string.Empty));
		}
	}
	/// <summary>
	/// データを設定する.
	/// </summary>
	public void SetData(string name, string description)
	{
		header.text = name;
		// Restarts the description from position 0 using the looping, fast config.
		this.description.UpdateText(description, 0, messageConfig);
	}
}
