/*
 * Row data for an opponent list. At construction it copies one Enemy record's profile and battle
 * stats. It also keeps a callback that the row invokes with its data index.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using Donuts.Model;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectEnemyListData : IListData
{
    /// <summary>
    /// The row calls this with its DataId before it loads the player info scene.
    /// </summary>
    public Action<int> Callback;
    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    public long UserId { get; private set; }
    public string UserName { get; private set; }
    public long Level { get; private set; }
    public long UserTypeId { get; private set; }
    public long FriendNum { get; private set; }
    public long MaxFriendNum { get; private set; }
    public long WinNum { get; private set; }
    public long LoseNum { get; private set; }
    /// <summary>
    /// The row uses ProfileCardId to find the card whose face image it shows.
    /// </summary>
    public long ProfileCardId { get; private set; }

    public CollectEnemyListData(NetworkModel.Enemy enemy,Action<int> callback)
    {
        IsSelected = false;
        IsPickuped = false;
        Callback = callback;
        UserId = enemy.userId;
        UserName = enemy.userName;
        Level = enemy.level;
        UserTypeId = enemy.userTypeId;
        FriendNum = enemy.friendNum;
        MaxFriendNum = enemy.maxFriendNum;
        WinNum = enemy.winNum;
        LoseNum = enemy.loseNum;
        ProfileCardId = enemy.profileCardId;
    }
}
