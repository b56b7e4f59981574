/*
 * A button showing the session's current panic tune, with a lock, an update marker and an
 * open-condition text. Initialize queues the first label load on the TaskQueue, compares the
 * tune's revision with the saved one to decide on the update marker, and wires the click.
 * UpdateInvalid switches between the playable and locked looks. SetEmpty resets the session tune
 * and shows a disabled label.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class SelectablePanicTuneButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private RawImage label;

    [SerializeField]
    private GameObject lockIcon;

    [SerializeField]
    private GameObject updateIcon;

    [SerializeField]
    private Text openConditionText;

    public void Initialize(TaskQueue queue, NetworkModel.PanicTuneInfo panicTuneInfo, System.Action callback)
    {
        queue.Enqueue(delegate () {
            UpdateLabel();
            // The queued step calls Next itself so the tasks after it can run.
            queue.Next();
        });

        // 新規のみラベルが表示されている場合があるので、revisionが更新されているか同じかで表示調整
        updateIcon.SetActive(panicTuneInfo.revision != SaveManager.GetInt(SaveKey.panicTuneUpdateRev, 0));

        button.onClick.AddListener(delegate () {
            if (updateIcon.activeSelf) {
                // Saving this revision keeps the marker hidden until the server revision changes.
                // It is stored as an int.
                SaveManager.SetInt(SaveKey.panicTuneUpdateRev, (int)panicTuneInfo.revision);
                updateIcon.SetActive(false);
            }
            callback();
        });
    }

    public void UpdateInvalid(NetworkModel.Chart chart)
    {
        var valid = chart.isPlayablePanicTune;
        if (!valid) {
            // Condition messages run in difficulty order from Easy at difficulty 1, so difficulty
            // 3 picks Easy + 2.
            var message = MessageID.ConditionForPlayPanicTuneEasy + chart.Master.Difficulty - 1;
            openConditionText.text = MessageManager.GetMessage(message);
        }

        button.interactable = valid;
        label.gameObject.SetActive(valid);
        // The label takes the button's normal colour here, while SetEmpty uses its disabled
        // colour.
        label.color = button.colors.normalColor;
        lockIcon.SetActive(!valid);
    }

    public void SetEmpty()
    {
        // A default PanicTune replaces the session tune, and the label is then reloaded from it.
        Player.Instance.SetSession(SessionKey.LiveStagePanicTune, new NetworkModel.PanicTune());
        UpdateLabel();
                    
        button.interactable = false;
        label.color = button.colors.disabledColor;
        label.gameObject.SetActive(true);
        lockIcon.SetActive(false);
    }

    public void UpdateLabel()
    {
        var panicTune = Player.Instance.GetSession<NetworkModel.PanicTune>(SessionKey.LiveStagePanicTune);
        ResourceManager.Instance.LoadTexture(panicTune.GetMiddleFileName(), t => {
            label.texture = t;
            label.SetNativeSize();
        });
    }
}
