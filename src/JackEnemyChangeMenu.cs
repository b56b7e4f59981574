/*
 * Confirmation menu for changing the user opponent. It shows the gold cost, the money before and
 * after, and the remaining change count, and it lets the player confirm only when their money
 * covers the cost.
 */
using Donuts.Models;
using Donuts.Common;
using System;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class JackEnemyChangeMenu : MenuBase
{
    [SerializeField]
    private Text confirmText;

    [SerializeField]
    private Text moenyBeforeText;

    [SerializeField]
    private Text moneyAfterText;

    [SerializeField]
    private Text remainCountText;

    [SerializeField]
    private Button okButton;

    [SerializeField]
    private Button cancelButton;

    /// <summary>
    /// OK runs onDecide before hiding the menu; cancel only hides it.
    /// </summary>
    public void Initialize(Action onDecide)
    {
        okButton.AddTapSE();
        okButton.onClick.AddListener(() =>
        {
            onDecide();
            Hide();
        });

        cancelButton.AddCancelSE();
        cancelButton.onClick.AddListener(() => Hide());
    }

    public void Show(JackUserInfo info)
    {
        confirmText.text = MessageManager.GetMessage(MessageID.JackConfirmGoldForChange, info.changeCondition.needMoney);
        moenyBeforeText.text = Player.Instance.UserStatus.money.ToString();
        // Example: money 500 and a cost of 800 give -300, so the after text shows the shortage
        // message and OK is disabled; a result of exactly 0 still counts as enough.
        var result = Player.Instance.UserStatus.money - info.changeCondition.needMoney;
        var isEnough = result >= 0;
        moneyAfterText.text = isEnough ? result.ToString() : MessageManager.GetMessage(MessageID.JackShortage);
        remainCountText.text = MessageManager.GetMessage(MessageID.JackChangeableCount, info.changeCondition.remainNum);
        okButton.interactable = isEnough;

        base.Show();
    }
}
