/*
 * Friend tab content for the player's own greeting history. Connect fetches the history and turns
 * each entry into list data, and activating the tab reloads the list from that stored data.
 */
using Donuts;
using Donuts.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FriendCommentManager : FriendContentManager
{
	[SerializeField]
	CommentListManager listManager;
	
	/// <summary>
	/// 提出したフレンドコメントの情報。
	/// </summary>
	List<CommentListData> listData;

	/// <summary>
	/// フレンドコメント情報(自分)を取得する
	/// </summary>
	public override void Connect(
		System.Action onSuccess, System.Action onError = null )
    {
        // リクエスト
		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResGreetingHistory>();
        // Replaces listData wholesale, then signals success.
        request.OnSuccess += (res) =>
		{
			// コメントリストの生成
            listData = res.historyList.Select(h => new CommentListData(h)).ToList();
			onSuccess();
        };
        request.OnError += (error) =>
		{
            // Errors only reach the optional callback, and listData keeps its previous value,
            // which is null before the first success.
            if(onError != null) { onError(); }
        };
        StartCoroutine(request.Connect());
    }

    public override void SetActive( bool isActive )
    {
        base.SetActive( isActive );

        if(isActive)
        {
            // Shows the last fetched data. If the tab is activated before Connect succeeds, Reload
            // receives null.
            listManager.Reload( listData, null, true, 0 );
        }
    }
}
