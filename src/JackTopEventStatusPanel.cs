/*
 * Sets up the event status panel on the event top screen from the top response's eventStatus. The
 * status chooses what is shown: the closed image, the start button with either the entry text or
 * the start text, or the waiting indicator. It also chooses what the start button loads. For every
 * status except Closed, a coroutine counts down to either battle start or event end and redraws
 * the timer through updateLeftTime.
 */
using System;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class JackTopEventStatusPanel : MonoBehaviour
{
    /// <summary>
    /// Values are cast from res.eventStatus, so this order must follow the numbers in the response.
    /// </summary>
    enum EventType
    {
        Closed,
        EntryTimeNoEntry,
        EntryTimeEntered,
        OpenNoEntry,
        OpenEntered,
    }

    [SerializeField]
    Text eventTimer;

    [SerializeField]
    Text eventOpenText;

    [SerializeField]
    Button startButton;

    [SerializeField]
    GameObject eventEntryText;

    [SerializeField]
    GameObject eventStartText;

    [SerializeField]
    GameObject closedImage;

    [SerializeField]
    GameObject startWaiting;

    public void Initialize(NetworkModel.ResJackTop res)
    {
        startButton.AddTapSE();
        var eventStatus = (EventType)res.eventStatus;

        switch (eventStatus)
        {
            case EventType.Closed:
                closedImage.SetActive(true);
                break;

            // Both not-entered states send the player to character selection with the response's
            // pickup team.
            case EventType.EntryTimeNoEntry:
            case EventType.OpenNoEntry:
                startButton.gameObject.SetActive(true);
                eventEntryText.SetActive(true);
                startButton.onClick.AddListener(() =>
                {
                    goCharacterSelect(res.pickupTeamId);
                });
                break;

            case EventType.EntryTimeEntered:
                startWaiting.SetActive(true);
                break;

            case EventType.OpenEntered:
                startButton.gameObject.SetActive(true);
                eventStartText.SetActive(true);
                startButton.onClick.AddListener(() =>
                {
                    SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.JackMap);
                });
                break;
        }

        if (eventStatus == EventType.Closed)
        {
            eventTimer.gameObject.SetActive(false);
        }
        else
        {
            // During entry time, the countdown targets battleStartTime with the "to open" message.
            // Once the event is open, it targets endTime with the "to close" message.
            var isEntryState = eventStatus == EventType.EntryTimeEntered || eventStatus == EventType.EntryTimeNoEntry;
            eventOpenText.text = MessageManager.GetMessage(isEntryState ? MessageID.JackTopEventLimitToOpen : MessageID.JackTopEventLimitToClose);
            var leftTime = (isEntryState ? res.battleStartTime : res.endTime) - Donuts.Common.Utility.GetUnixTime();
            StartCoroutine(GameUtility.UpdateTimer(leftTime, updateLeftTime, null));
        }
    }

    void goCharacterSelect(long pickupTeamId)
    {
        var p = new JackCharacterSelectLoadParameter(pickupTeamId);
        // When IsFirstShow reports the character-select first show, the event-start ADV plays
        // first and the scene load runs as its completion callback.
        if (JackSceneBase.IsFirstShow(JackSceneBase.FirstShowType.CharacterSelect))
        {
            JackADVType.EventStart.Play(() =>
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.JackCharacterSelect, p), 0);
        }
        else
        {
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.JackCharacterSelect, p);
        }
    }

    void updateLeftTime(long leftTime)
    {
        // leftTime is in seconds: for example, 90,000 gives 1 day, 1 hour and 0 minutes. Seconds
        // are not passed to the message.
        var ts = TimeSpan.FromSeconds(leftTime);
        eventTimer.text = MessageManager.GetMessage(MessageID.JackTopDeadlineTime, ts.Days, ts.Hours, ts.Minutes);
    }
}
