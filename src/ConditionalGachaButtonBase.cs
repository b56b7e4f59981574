/*
 * Base for a gacha button that makes a draw depend on a choice the player makes. Initialize queues
 * the loading of the selection UI prefab. The choice made there is kept in a session dictionary
 * keyed by condition id, so it lasts until a draw runs. Subclasses supply the prefab name and set
 * up the manager, and they must call the callback they receive so the task queue continues.
 * Tapping the button, or closing the warning popup, opens the selection UI. Deciding in it calls
 * onConditionAchieved, and OnExecuteGacha drops the stored choice.
 */
using System;
using System.Collections.Generic;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public abstract class ConditionalGachaButtonBase : MonoBehaviour
{
	[SerializeField]
	protected Button button;

	[SerializeField]
	protected Hoverer hoverer;

	[SerializeField]
	private Transform canvasTransform;

	protected NetworkModel.ConditionalGachaInfo gachaInfo;

	protected ConditionalGachaManagerBase selectManager;

	protected abstract string selectManagerName { get; }

	public virtual bool IsConditionAchieved
	{
		get
		{
			if (gachaInfo != null && selectedSession != null)
			{
				return selectedSession.ContainsKey(gachaInfo.conditionId);
			}
			return false;
		}
	}

	protected Dictionary<long, object> selectedSession => SingletonBase<global::Player>.Instance.GetSession<Dictionary<long, object>>(SessionKey.ConditionalGacha);

	protected virtual void OnEnable()
	{
		if (hoverer.gameObject.activeSelf)
		{
			hoverer.StartHover();
		}
	}

	public virtual void Initialize(TaskQueue queue, NetworkModel.ConditionalGachaInfo gachaInfo)
	{
		this.gachaInfo = gachaInfo;
		button.AddTapSE();
		button.onClick.AddListener(onWarningPopupClose);
		Scene loadingScene = SingletonMonoBehaviour<SceneManager>.Instance.LoadingScene;
		button.interactable = loadingScene != Scene.GachaResult;
		queue.Enqueue(delegate
		{
			SingletonMonoBehaviour<ResourceManager>.Instance.InstantiatePrefab<ConditionalGachaManagerBase>(selectManagerName, delegate(ConditionalGachaManagerBase manager)
			{
				onCreateSelectManager(manager, queue.Next);
			});
		});
		// A choice already in the session is replayed once the manager exists, so subclasses can
		// show it again without the player picking anew.
		if (IsConditionAchieved)
		{
			queue.Enqueue(delegate
			{
				onConditionAchieved(selectedSession[gachaInfo.conditionId]);
				queue.Next();
			});
		}
		gameObject.SetActive(true);
	}

	protected void onCreateSelectManager(ConditionalGachaManagerBase selectManager, Action callback)
	{
		this.selectManager = selectManager;
		selectManager.transform.SetParent(canvasTransform, false);
		// Appends to OnDecide rather than replacing it, so any handlers already on the manager
		// still run.
		selectManager.OnDecide = (Action<object>)Delegate.Combine(selectManager.OnDecide, new Action<object>(onConditionAchieved));
		initializeSelectManager(callback);
	}

	protected abstract void initializeSelectManager(Action callback);

	protected virtual void onConditionAchieved(object obj)
	{
		// Creates the dictionary on first use and writes it back. A later choice for the same
		// condition overwrites the earlier one.
		Dictionary<long, object> dictionary = selectedSession ?? new Dictionary<long, object>();
		dictionary[gachaInfo.conditionId] = obj;
		SingletonBase<global::Player>.Instance.SetSession(SessionKey.ConditionalGacha, dictionary);
	}

	public virtual void OnConditionUnachieved()
	{
		BasePopUp<LegoPopup>.CreateInstance(delegate(LegoPopup popup)
		{
			popup.UpdateTitle(MessageID.ButtonLabelConfirm);
			popup.AddText(gachaInfo.caution);
			popup.AddButton("OK", null, SE.ButtonTap);
			popup.OnClose += onWarningPopupClose;
		}, PopUpAlphaType.Light);
	}

	protected virtual void onWarningPopupClose()
	{
		selectManager.Activate();
	}

	public virtual string GetMessage(string message)
	{
		return message;
	}

	public virtual Donuts.Network.IParamElement GetParam()
	{
		return null;
	}

	public virtual void OnExecuteGacha(NetworkModel.ResGachaResult res)
	{
		deleteSession();
	}

	protected void deleteSession()
	{
		if (selectedSession != null)
		{
			selectedSession.Remove(gachaInfo.conditionId);
		}
	}
}
