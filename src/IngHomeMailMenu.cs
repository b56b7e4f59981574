using System;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mail entry of the home screen's training menu: shows the unread count and opens the mail menu
/// with every mail.
/// </summary>
public class IngHomeMailMenu : MonoBehaviour
{
	[SerializeField] private Button button;
	[SerializeField] private GameObject newMark;
	[SerializeField] private Text newMailNum;
	[SerializeField] private IngMailSelectMenu mailSelectMenu;

	/// <summary>
	/// onTap runs when the entry is tapped, before the mail list is requested.
	/// </summary>
	public void Initialize(ResIngHomeMain res, Action onTap)
	{
		updateNewMailNum(res.newMailNum);
		mailSelectMenu.ListManager.OnUpdateData += datas => updateNewMailNum(datas.Count(d => d.ResData.unread));

		button.AddTapSE();
		button.onClick.AddListener(() =>
		{
			if (onTap != null)
			{
				onTap();
			}
			connectMailList();
		});
	}

	void updateNewMailNum(long num)
	{
		newMark.SetActive(num > 0);
		newMailNum.text = num.ToString();
	}

	void connectMailList()
	{
		var request = ApiClient.Instance.MakeRequest<ResIngMailMain>();
		request.OnSuccess += res =>
		{
			mailSelectMenu.SetData(res, IngMailListManager.FilterCategory.All);
			mailSelectMenu.Show();
		};
		StartCoroutine(request.Connect());
	}
}
