/*
 * Drives the event CP (try point) gauge on the event top screen, showing the current count against
 * the maximum and the player's live points. Initialize must run first, because it stores the
 * maximum and the recovery interval that every later step reads. UpdateData then starts a
 * countdown, either through a timer component or through a coroutine, and each tick turns the
 * remaining recovery time into a star count. When that count changes, updateUserStar refreshes the
 * label and any CpConsumeSelect in the scene. Tapping the gauge while it is not full opens a
 * recovery item list, and using an item there refreshes the countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using NetworkModel;
using Donuts;
using Donuts.Network;
using Object = UnityEngine.Object;

public class NextNumberLiveCpGauge : MonoBehaviour
{
    [SerializeField]
    EventGaugeRecoveryTimer timer;
    [SerializeField]
    ImageString eventCp;
    [SerializeField]
    ImageString livePoint;
    [SerializeField]
    Button eventCpButton;

    [SerializeField]
    RawImage tryPointIcon;
    [SerializeField]
    RawImage tryPointLabel;
    [SerializeField]
    RawImage livePointIcon;
    [SerializeField]
    RawImage livePointLabel;

    /// <summary>
    /// Upper bound of the gauge, taken from the user's event status in Initialize.
    /// </summary>
    long maxEventStar;
    /// <summary>
    /// Seconds needed to recover one star, taken from the event info in Initialize.
    /// </summary>
    long recoverySeconds;
    /// <summary>
    /// Countdown coroutine kept so that OnEnable can restart it after the object has been
    /// deactivated.
    /// </summary>
    IEnumerator backTimer;

    public long CurrentStar { get; private set; }

    public void Initialize(TaskQueue queue, UserEventStatusForNextNumberLive status, EventInfo info)
    {
        // -1 marks that no count has been shown yet, so the first countdown tick that yields a
        // count of zero or more updates the label.
        CurrentStar = -1;
        maxEventStar = status.eventCp.maxNum;
        recoverySeconds = info.eventCpRecoverySecond;

        UpdateData();

        queue.EnqueueLoadTexture("nnlive_icon_00.png", t =>
        {
            tryPointIcon.texture = t;
        });
        queue.EnqueueLoadTexture("nnlive_trypoint.png", t =>
        {
            tryPointLabel.texture = t;
            tryPointLabel.SetNativeSize();
        });
        queue.EnqueueLoadTexture("nnlive_icon_01.png", t =>
        {
            livePointIcon.texture = t;
        });
        queue.EnqueueLoadTexture("nnlive_livepoint.png", t =>
        {
            livePointLabel.texture = t;
            livePointLabel.SetNativeSize();
        });
        livePoint.SetText(status.numLivePoint);

        eventCpButton.AddTapSE();

        eventCpButton.onClick.AddListener(() =>
        {
            // A full gauge ignores taps, so the recovery popup only opens while stars are missing.
            if(CurrentStar != maxEventStar)
            {
                ShowRecoveryPopup();
            }
        });
    }

    public void UpdateData()
    {
        // Reads the remaining recovery time from Player, so any change to the player's event CP
        // must happen before this call.
        var restTime = Player.Instance.GetRestRecoveryTime(GaugeManager.Type.Event);
        if (timer != null)
        {
            timer.OnCountdown += onTimerCountdown;
            timer.Initialize(restTime, recoverySeconds);
        }
        else
        {
            // Fallback path when no timer component is assigned; when the countdown finishes, the
            // gauge is set to full.
            backTimer = GameUtility.UpdateTimer(restTime, onTimerCountdown, () =>
            {
                updateUserStar(maxEventStar);
            });
            // Stops any earlier countdown coroutine on this component before the new one starts.
            StopAllCoroutines();
            StartCoroutine(backTimer);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each started interval of recoverySeconds that is still outstanding costs one star. Example:
    /// max 5, interval 300 and 700 seconds left gives 700 to 400 (4), then 100 (3), then -200 (2),
    /// so 2/5 is shown.
    /// </summary>
    private void onTimerCountdown(long naturalRecoveryTime)
    {
        var currentUserStar = maxEventStar;

        while (naturalRecoveryTime > 0)
        {
            naturalRecoveryTime -= recoverySeconds;
            currentUserStar--;
        }

        //スターカウントモニターの更新
        if (currentUserStar != CurrentStar)
        {
            updateUserStar(currentUserStar);
        }
    }

    /// <summary>
    /// Writes the label as "count/max" and passes the count to a CpConsumeSelect in the scene, but
    /// only when one exists and is in point mode.
    /// </summary>
    void updateUserStar(long starCount)
    {
        var mesText = starCount.ToString() + "/" + maxEventStar;
        eventCp.SetText(mesText);

        CurrentStar = starCount;

        var cpConsume = FindObjectOfType<CpConsumeSelect>();
        if(cpConsume != null && cpConsume.ConsumeType == CpConsumeSelect.Type.Point)
        {
            cpConsume.UpdatePoint(CurrentStar);
        }
    }

    public void ShowRecoveryPopup()
    {
        BasePopUp<ItemUseListPopup>.CreateInstance(popup =>
        {
            var config = new ItemUseListPopup.RecoveryItemConfig(ItemEffectType.TryPoint, MessageID.TryPoint, ItemCategory.EventItem);
            popup.AddRecoveryTimeArea(GaugeManager.Type.Event);
            popup.AddItemList<EventItemListData>(config, data =>
            {
                showNextNumberCPUseConfirm(data, popup);
            });
            popup.Show();
        });
    }

    /// <summary>
    /// Unity stops coroutines when a GameObject is deactivated, so the stored countdown is started
    /// again on re-enable. Before Initialize, backTimer is still null and nothing starts.
    /// </summary>
    void OnEnable()
    {
        if(backTimer != null)
        {
            StartCoroutine(backTimer);
        }
    }

    /// <summary>
    /// Asks the player to confirm using an item. On Yes, it sends the item id, updates the item
    /// stock and the event CP from the response, and restarts the countdown. After the OK message
    /// it reopens the item list if the gauge is still not full.
    /// </summary>
    void showNextNumberCPUseConfirm(ItemListData data, ItemUseListPopup itemUsePopup)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
        {
            popup.AddTopInformation(
                    MessageManager.GetMessage(MessageID.SelectItemUseConfirm, data.Master.ItemName),
                    24
                );
            //はい
            popup.AddButton(MessageID.ButtonLabelYes, () =>
            {
                var request = ApiClient.Instance.MakeRequest<ResNextNumberLiveItem>(
                    new StringParam<long>("itemId", data.Master.ItemId)
                );
                request.OnSuccess += res =>
                {
                    Player.Instance.UpdateItem(res.userItem.itemId, res.userItem.itemNum);
                    SoundManager.Instance.PlaySE(SE.Up);

                    // Kept for the OK callback, which decides from it whether to reopen the
                    // recovery popup.
                    var userCp = res.userEventStatus.eventCp;
                    Player.Instance.EventCP.UpdateForNextNumber(res.userEventStatus.eventCp);
                    UpdateData();

                    var message = MessageManager.GetMessage(MessageID.ItemUse, data.Master.ItemName);
                    SimplePopup.OkMessageWindow(message, () =>
                    {
                        if (userCp.currentNum != userCp.maxNum)
                        {
                            ShowRecoveryPopup();
                        }
                    });

                    // Hides the item list once the use has succeeded; a failed request leaves it
                    // open.
                    itemUsePopup.Hide();
                };
                StartCoroutine(request.Connect());
            },
            //いいえ
            MessageID.ButtonLabelNo, null);
        });
    }
}
