/*
 * Friend list tab with one toggle per relation type. Start reads the relation from the scene's
 * load parameter (default Friend) and wires the toggles. Connect fetches friends, outgoing
 * requests and incoming notices into lists indexed by RelationType value. SetActive and toggle
 * changes reload the list for the chosen type.
 */
using Donuts;
using Donuts.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendManager : FriendContentManager
{
	[SerializeField]
	FriendListManager listManager;
	[SerializeField]
	Toggle[] toggles;
	[SerializeField]
	GameObject[] toggleLabels;
	[SerializeField]
	Text[] friendCounts;
	[SerializeField]
	Text[] maxFriendCounts;

	/// <summary>
	/// Indexed by RelationType value, with lists added in the order: empty, Friend, Requesting,
	/// Receiving.
	/// </summary>
	List<List<FriendListData>> listData;

	void Start()
	{
		// The scene's load parameter must be a FriendTopLoadParameter, or the next line throws on
		// null.
		var param = SceneManager.Instance.LoadParameter as FriendTopLoadParameter;
		SubParam = param.SubParam ?? new FriendLoadParameter( NetworkModel.RelationType.Friend );
		setToggle();
	}

	public override void Connect( System.Action onSuccess, System.Action onError = null )
    {
        // リクエスト
        var request = ApiClient.Instance.MakeRequest<NetworkModel.ResFriend>();
        request.OnSuccess += (res) =>
		{
            // データリストの作成
			listData = new List<List<FriendListData>>();
			// Placeholder at index 0 so the three real lists sit at indices 1 to 3.
			listData.Add(new List<FriendListData>());
			listData.Add(res.friendList.Select(f => new FriendListData(f, NetworkModel.RelationType.Friend)).ToList());
			listData.Add(res.requestList.Select(f => new FriendListData(f, NetworkModel.RelationType.Requesting)).ToList());
			listData.Add(res.noticeList.Select(f => new FriendListData(f, NetworkModel.RelationType.Receiving)).ToList());
			
			// Every count label shows the same friend total.
			friendCounts.ForEach(c => c.text = res.friendList.Count().ToString() );
			maxFriendCounts.ForEach(c => c.text = Player.Instance.GetMaxFriendCount().ToString() );
			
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
            // Connect must have succeeded first, or listData is null and indexing throws.
            var type = (SubParam as FriendLoadParameter).RelationType;
            listManager.Reload( listData[(int)type], null, true, 0 );
        }
    }

    void setToggle()
    {
        var param = SubParam as FriendLoadParameter;

        toggleLabels.ForEach(l => l.SetActive(false) );
		toggleLabels[(int)param.RelationType].SetActive(true);
		// Set before any listeners are added, so the initial selection plays no sound and triggers
		// no reload.
		toggles[(int)param.RelationType].isOn = true;

		// Index 0 gets no listener, matching the empty placeholder list.
		for(int i = 1; i < toggles.Length; i++)
		{
			// The for variable is shared across iterations, so each closure needs its own copy.
			int index = i;
			toggles[index].onValueChanged.AddListener( isOn =>
			{
				toggleLabels[index].SetActive(isOn);
				if(isOn)
				{
					SoundManager.Instance.PlaySE( SE.ButtonTap );
					listManager.Reload( listData[index], null, true, 0);
					// Recording the type makes SetActive and back navigation reopen this same
					// list.
					SubParam = new FriendLoadParameter( (NetworkModel.RelationType)index );
					var nextParam = new FriendTopLoadParameter(FriendTopManager.Type.Friend, SubParam);
					SceneManager.Instance.ChangeBackParameter( nextParam );
				}
			} );
		}
    }
}
