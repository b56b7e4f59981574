/*
 * Runs the name-entry step: Show resets the message, the input field and the decide button, and
 * enables the button only while the typed text is not null or whitespace. Tapping decide opens a
 * confirmation popup showing the typed name, and its Yes button calls resisterName with the
 * field's text. resisterName sends the name to the server. On success, and only if
 * OnCompleteResisterName has been assigned, it updates the local user name and invokes that
 * callback. The caller must set OnCompleteResisterName before Show for the name to be stored
 * locally.
 */
using System;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class InputNameManager : MonoBehaviour
{
    [SerializeField]
    Text message = null;

    [SerializeField]
    CanvasButton decisionButton = null;

    [SerializeField]
    InputFieldEvent inputField = null;

    /// <summary>
    /// Holds the input-field subscription; it is created once and cleared on each Show, so an
    /// earlier subscription stops before a new one is added.
    /// </summary>
    CompositeDisposable disposables;

    public Action OnCompleteResisterName;

    public void Show()
    {
        gameObject.SetActive(true);
        SoundManager.Instance.PlayBGM(BgmID.MyPage);
        SingletonMonoBehaviour<BackgroundManager>.Instance.ActivateTriangles();

        message.text = MessageManager.GetMessage(MessageID.TutorialSetName);

        decisionButton.SetType(MessageID.ButtonLabelDecide);
        // Starts disabled because the field is reset to an empty string just below, and the
        // value-change subscription only enables the button once text arrives.
        decisionButton.IsEnabled = false;

        disposables = disposables ?? new CompositeDisposable();
        disposables.Clear();

        inputField.Initialize(string.Empty);

        inputField
            .OnValueChangeAsObservable()
            .Subscribe((str) => { decisionButton.IsEnabled = !str.IsNullOrWhiteSpace(); })
            .AddTo(disposables);

        decisionButton.ButtonTapped += () =>
        {
            BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTitle();
                popup.AddTopInformation(MessageManager.GetMessage(MessageID.TutorialSetNameConfirm, inputField.text));
                popup.AddBottomInformation(MessageID.TutorialSetNameWarning, TextAnchor.MiddleCenter);

                // Reads inputField.text when Yes is tapped, not when the popup was built, so the
                // name sent is whatever the field holds at that moment.
                popup.AddButton(MessageID.ButtonLabelYes, () => { resisterName(inputField.text); }, MessageID.ButtonLabelNo);
            });
        };

        SingletonMonoBehaviour<BackgroundManager>.Instance.SetBackground(Background.WhiteOnly);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void resisterName(string userName)
    {
        var request = SingletonBase<ApiClient>.Instance.MakeRequest<NetworkModel.ResTutorialPlayerName>(new StringParam<string>("userName", userName));
        // The local name update and the callback both sit inside the null check, so with no
        // listener the server stores the name but the local status keeps its old value.
        request.OnSuccess += (res) =>
        {
            if (OnCompleteResisterName != null)
            {
                SingletonBase<Player>.Instance.UserStatus.UpdateUserName(userName);
                OnCompleteResisterName.Invoke();
            }
        };

        StartCoroutine(request.Connect());
    }
}
