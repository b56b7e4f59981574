/*
 * Result view after presents are received: it sets the message and builds the list of received
 * rewards. When there are none, it shrinks the view, hides the list and calls onFinish at once. OK
 * and close both hide the parent popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Donuts.Common;
using Belrerel.ClassExtensions;
using Donuts.View;
using Donuts.Utility;

using NetworkModel;

public class PresentReceiveResult : MonoBehaviour
{
    private const int HeightWithoutList = 250;

	[SerializeField]
	private Text resultText;
	[SerializeField]
	private ReceivedPresentListManager listManager;
	[SerializeField]
	private Button okButton;
	[SerializeField]
	private Button closeButton;

	public void SetData(string message, List<RewardItemListData> dataList, Action onFinish)
	{
		resultText.text = message;
        bool hasList = dataList.Count > 0;
        if (hasList) 
        {
            // onFinish goes to the list manager, so when it fires depends on how the list is
            // built.
            listManager.MakeList(dataList, onFinish);
        }
        else
        {
            this.GetComponent<RectTransform>().SetSizeDeltaY(HeightWithoutList);
            listManager.gameObject.SetActive(false);
            onFinish();
        }
		// The view must sit under a PresentReceiveResultPopup, whose Hide the two buttons call.
		var popup = this.GetComponentInParent<PresentReceiveResultPopup>();

		okButton.AddTapSE().onClick.AddListener(popup.Hide);
		closeButton.AddCancelSE().onClick.AddListener(popup.Hide);
	}
}
