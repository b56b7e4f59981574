/*
 * Friend search tab. The input holds a name or user ID, the search button requests a page of
 * results and reloads the list, and each successful request advances a page counter. Ending an
 * edit trims the text and resets the page to 0 when the word changes, so repeated searches for the
 * same word fetch successive pages.
 */
using Donuts;
using Donuts.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendSearchManager : FriendContentManager
{
	[SerializeField]
	FriendListManager listManager;
	[SerializeField]
	InputFieldEvent inputField;
	[SerializeField]
	Button searchButton;
	[SerializeField]
	Text playerIdText;

	List<FriendListData> listData;
	string searchWord;
	int pageCount;

	void Start()
	{
		inputField.Initialize(string.Empty);
		// Keeps the page counter in step with the search word.
		inputField.onEndEdit.AddListener(onEndEdit);
		searchButton.AddTapSE();
		searchButton.onClick.AddListener(() =>
		{
			connect(() =>
			{
				// リストにセット
				listManager.Reload( listData, null, true, 0);
			});
		});
		// Shows the player's own user code next to the search box.
		playerIdText.text = Player.Instance.UserStatus.userCode;
	}

	public override void Connect( System.Action onSuccess, System.Action onError = null )
	{
		// Uses the same request path as the search button.
		connect(onSuccess, onError);
	}

	void connect( System.Action onSuccess, System.Action onError = null )
	{
		 // リクエスト
        var request = ApiClient.Instance.MakeRequest<NetworkModel.ResFriendSearch>(
            //名前またはユーザＩＤ検索キー
            new StringParam<string>("searchParam", inputField.text),
            //ページ
            new StringParam<long>("page", pageCount)
        );
		request.OnSuccess += (res) =>
		{
			// For example, the first search for "abc" sends page 0 and the next sends page 1.
			// Changing the word to "abd" sends page 0 again.
			pageCount ++;

			// Replaces the previous page's results instead of appending.
			listData = res.searchList.Select(s => new FriendListData(s)).ToList();
			onSuccess();
		};
        request.OnError += (error) =>
		{
            if(onError != null) { onError(); }
        };
        StartCoroutine(request.Connect());
	}

	public override void SetActive( bool isActive )
	{
		base.SetActive( isActive );

		if(isActive)
		{
			// Shows the last results, which are null before any search.
			listManager.Reload( listData, null, true, 0 );
		}
	}

	/// <summary>
	/// The comparison uses the trimmed text, so adding only surrounding spaces keeps the current
	/// page.
	/// </summary>
	void onEndEdit( string text )
	{
		// 空白文字を削除
		inputField.text = text.Trim();
		// 検索文字が変わったらページの番号をリセットする。
		pageCount = searchWord == inputField.text ? pageCount : 0;
		// 検索文字をセットする
		searchWord = inputField.text;
	}
}
