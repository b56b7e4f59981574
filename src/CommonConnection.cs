/*
 * Sells cards through the API. On success it removes the sold cards from the local Player, copies
 * the returned user status onto it, then calls the optional callback.
 */
using System;
using Donuts;
using Donuts.Network;
using Donuts.Common;
using UnityEngine;
using NetworkModel;

public class CommonConnection : SingletonMonoBehaviour<CommonConnection>
{
	/// <summary>
    /// カードを売却します
    /// </summary>
    /// <param name="userCardIds">売却対象のユーザカードIDリスト</param>
    public void SellCards(System.Action<ResSellResult> callback, params long[] userCardIds)
    {
        // 売却APIに接続
        var req = SingletonBase<ApiClient>.Instance.MakeRequest<ResSellResult>(
            new ListParam<long>("userCardId", userCardIds)
        );

        // 成功時
        req.OnSuccess += (res) =>
        {
            // カードのデータを更新
            SingletonBase<Player>.Instance.RemoveCards(userCardIds);
            // 売却した分Gが増えるのでそれを反映
			Copier.CopyProperty(res.userStatus, SingletonBase<Player>.Instance.UserStatus);
            // コールバックがあれば呼び出す
            if (callback != null) callback(res);
        };

        // The request runs only when this coroutine starts, so the OnSuccess handler must be
        // attached first. No callback is called on failure.
        StartCoroutine(req.Connect());
    }

}
