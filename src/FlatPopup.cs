/// <summary>
/// フラットデザイン版ポップアップ
/// </summary>
public class FlatPopup<T> : BasePopUp<T> where T : BasePopUp<T>
{
	/// <summary>
	/// Looks up the text for the message ID and delegates to the string overload.
	/// </summary>
	public void UpdateTitle(MessageID messageId)
	{
		UpdateTitle(MessageManager.GetMessage(messageId));
	}

	/// <summary>
	/// Writes to the child Text found by getChild under the name "Title".
	/// </summary>
	public void UpdateTitle(string title)
	{
		getChild<UnityEngine.UI.Text>("Title").text = title;
	}
}
