/*
 * Shows the event boost gauge as "current/max" text and as a fill amount, keeps it in step with
 * the recovery timer, and opens an item popup to refill it. UpdateBoost reads the player's event
 * CP and restarts the timer, and the timer's countdown recomputes the count locally. A confirmed
 * item use calls the API, updates the player data, refreshes the panel and raises OnRecover.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class JackBoostPanel : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image boostGaugeImages;
    [SerializeField] private Text boostPointText;
    [SerializeField] private EventGaugeRecoveryTimer timer;

    public long CurrentBoostNum { get; private set; }
    private long maxBoostNum;
    private long recoverySecond;

    public event System.Action<Boost> OnRecover;

    public void Initialize()
    {
        UpdateBoost();
        button.AddTapSE();
        button.onClick.AddListener(ShowRecoveryPopup);
        // Each call to Initialize adds another listener to the button and to the timer.
        timer.OnCountdown += onTimerCountdown;
    }

    public void UpdateBoost()
    {
        var eventCp = Player.Instance.EventCP;
        maxBoostNum = eventCp.maxNum;
        recoverySecond = eventCp.recoverySecond;
        updateBoost(eventCp.currentNum);
        timer.Initialize(Player.Instance.GetRestRecoveryTime(GaugeManager.Type.Event), eventCp.recoverySecond);
    }

    private void updateBoost(long currentNum)
    {
        // D2 pads to two digits, so 5 of 10 reads "05/10". The button is disabled only when the
        // gauge is exactly full.
        boostPointText.text = currentNum.ToString("D2") + "/" + maxBoostNum.ToString("D2");
        CurrentBoostNum = currentNum;
        boostGaugeImages.fillAmount = (float)currentNum / maxBoostNum;
        button.interactable = currentNum != maxBoostNum;
    }

    /// <summary>
    /// Counts back from max by one for each recoverySecond of remaining time. With max 5, 250
    /// seconds left and 100 seconds per point, the loop runs three times and gives 2. The panel
    /// refreshes only when that differs from the shown count.
    /// </summary>
    private void onTimerCountdown(long recoveryTime)
    {
        var current = maxBoostNum;
        while (recoveryTime > 0)
        {
            recoveryTime -= recoverySecond;
            --current;
        }
        if (current != CurrentBoostNum)
        {
            updateBoost(current);
        }
    }

    public void ShowRecoveryPopup()
    {
        BasePopUp<ItemUseListPopup>.CreateInstance(
            itemPopup =>
            {
                var config = new ItemUseListPopup.RecoveryItemConfig(ItemEffectType.Lesson, MessageID.MediaJack, ItemCategory.EventItem);
                itemPopup.AddRecoveryTimeArea(GaugeManager.Type.Event);
                itemPopup.AddItemList<EventItemListData>(config, data => showLiveJackCPUseConfirm(data, itemPopup));
                itemPopup.Show();
            },
            PopUpAlphaType.Light);
    }

    private void showLiveJackCPUseConfirm(ItemListData data, ItemUseListPopup itemUsePopup)
    {
        BasePopUp<SimplePopup>.CreateInstance(
            popup =>
            {
                popup.AddTopInformation(MessageManager.GetMessage(MessageID.SelectItemUseConfirm, data.Master.ItemName), 24, HelpHintID.None, true);
                popup.AddButton(MessageID.ButtonLabelYes, () =>
                {
                    // On success, the item count and event CP are updated first, so UpdateBoost
                    // reads the new values before OnRecover receives the Boost.
                    var request = ApiClient.Instance.MakeRequest<ResJackUseItem>(new StringParam<long>("itemId", data.Master.ItemId));
                    request.OnSuccess += res =>
                    {
                        SoundManager.Instance.PlaySE(SE.Up);
                        Player.Instance.UpdateItem(res.userItem.itemId, res.userItem.itemNum);
                        var cp = res.boost;
                        Player.Instance.EventCP.UpdateForJack(cp);
                        UpdateBoost();
                        if (OnRecover != null)
                        {
                            OnRecover(cp);
                        }
                        string message = MessageManager.GetMessage(MessageID.ItemUse, data.Master.ItemName);
                        SimplePopup.OkMessageWindow(
                            message,
                            () =>
                            {
                                // Closing the result message reopens the item list only while the
                                // gauge is still not full.
                                if (cp.currentNum != cp.maxNum) ShowRecoveryPopup();
                            }
                        );
                        itemUsePopup.Hide();
                    };
                    StartCoroutine(request.Connect());
                }, MessageID.ButtonLabelNo, null, false, false, false);
            },
            PopUpAlphaType.Light);
    }
}
