/*
 * A popup listing the selectable panic tunes. Choosing one stores it in the session, runs the
 * callback and hides the parent object. The close button and a tap outside also hide it. Show
 * turns it back on, refreshes each used node's selection against the session tune, and expands the
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectablePanicTuneMenu : PanelDisplayer
{
    [SerializeField]
    private SelectablePanicTuneNode[] nodes;

    [SerializeField]
    private Button close;

    [SerializeField]
    private Button outside;

    [Header("フレームのサイズ変更時間")]
    [SerializeField]
    private float moveTime;

    [Header("表示サイズからの変更量（Yスケール）")]
    [SerializeField]
    private float showFrameDiffScaleY;

    private int selectableCount;

    public void Initialize(TaskQueue queue, NetworkModel.PanicTune[] panicTunes, System.Action callback)
    {
        base.Initialize();
        selectableCount = panicTunes.Length;
        // nodes needs at least as many entries as panicTunes. Extra nodes are left unset and
        // skipped by Show.
        for (int i = 0; i < selectableCount; i++) {
            // The per-iteration copy means each listener stores its own tune rather than a shared
            // loop variable.
            var panicTune = panicTunes[i];
            nodes[i].SetData(queue, panicTunes[i]);
            nodes[i].GetComponent<Button>().onClick.AddListener(delegate () {
                Player.Instance.SetSession(SessionKey.LiveStagePanicTune, panicTune);

                callback();
                transform.parent.gameObject.SetActive(false);
            });
        }

        close.AddCancelSE();
        close.onClick.AddListener(delegate () {
            transform.parent.gameObject.SetActive(false);
        });

        outside.AddCancelSE();
        outside.onClick.AddListener(delegate () {
            transform.parent.gameObject.SetActive(false);
        });
    }

    public void Show()
    {
        transform.parent.gameObject.SetActive(true);
        var currentEffectId = Player.Instance.GetSession<NetworkModel.PanicTune>(SessionKey.LiveStagePanicTune).effectId;
        // Every used node is refreshed against the session tune's effectId.
        for (int i = 0; i < selectableCount; i++) {
            nodes[i].UpdateSelectState(currentEffectId);
        }

        // The frame grows by showFrameDiffScaleY over moveTime, with no completion callback.
        expandPanel(showFrameDiffScaleY, moveTime, null);
    }
}
