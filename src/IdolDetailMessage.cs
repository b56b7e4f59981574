using UnityEngine.UI;

/// <summary>
/// アイドル詳細メッセージタブ
/// </summary>
public class IdolDetailMessage : UnityEngine.MonoBehaviour
{
	public Text Message;
}
