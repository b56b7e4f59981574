/*
 * Drives one option button for a panic tune on the song select screen. SetData stores the tune,
 * fills the description from the master record found by its effectId, and queues a texture load
 * for the label image. UpdateSelectState then restyles the button by comparing a given effectId
 * with the stored one, so SetData must run first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 楽曲選択画面 パニックチューン：選択肢ボタン
/// </summary>
public class SelectablePanicTuneNode : MonoBehaviour
{
    [SerializeField]
    Image nodeColor;

    /// <summary>
    /// Entry 0 of nodeColorImages, infoColors and lineColors gives the selected look and entry 1
    /// the unselected look, so each array needs at least two entries.
    /// </summary>
    [SerializeField]
    Sprite[] nodeColorImages;

    [SerializeField]
    RawImage panicTuneLabel;

    [SerializeField]
    Image infoLabel;

    [SerializeField]
    Color32[] infoColors;

    [SerializeField]
    Image buttonLine;

    [SerializeField]
    Color32[] lineColors;

    [SerializeField]
    Text infoMessage;

    [SerializeField]
    GameObject unselectedLabel;

    [SerializeField]
    GameObject selectedLabel;

    [SerializeField]
    GameObject checkIcon;

    /// <summary>
    /// Set by SetData and read by UpdateSelectState; it is null until SetData has run.
    /// </summary>
    NetworkModel.PanicTune panicTune;

    /// <summary>
    /// 各ボタンにパニックチューン選択肢のデータを入れる
    /// </summary>
    /// <param name="panicTune"></param>
    public void SetData(TaskQueue queue, NetworkModel.PanicTune panicTune)
    {
        this.panicTune = panicTune;

        // 選択肢ボタンに立て看板画像の追加
        NnlivePanicMaster nnlivePanicMaster = NnlivePanicMaster.GetByPK(panicTune.effectId);
        infoMessage.text = nnlivePanicMaster.Description;

        // 選択肢ボタンのラベルの設定
        string sceneKey = panicTune.GetMiddleFileName();

        // The texture arrives only when the queue runs this load. SetNativeSize then resizes the
        // RawImage to the texture's own pixel size, so labels of different widths are not
        // stretched.
        queue.EnqueueLoadTexture(sceneKey, (Texture2D t) =>
        {
            panicTuneLabel.texture = t;
            panicTuneLabel.SetNativeSize();
        });
    }

    /// <summary>
    /// 選択状態を表示する
    /// </summary>
    public void UpdateSelectState(long effectId)
    {
        // A match, e.g. effectId 3 against a stored tune with effectId 3, takes the true branch:
        // index 0 styling, with the selected label and check icon shown. Any other id takes index
        // 1 and hides the selected label and check icon.
        switch (effectId == panicTune.effectId)
        {
            case false:
                infoLabel.color = infoColors[1];
                nodeColor.sprite = nodeColorImages[1];
                buttonLine.color = lineColors[1];

                unselectedLabel.SetActive(true);
                selectedLabel.SetActive(false);

                checkIcon.SetActive(false);
                break;

            case true:
                infoLabel.color = infoColors[0];
                nodeColor.sprite = nodeColorImages[0];
                buttonLine.color = lineColors[0];

                unselectedLabel.SetActive(false);
                selectedLabel.SetActive(true);

                checkIcon.SetActive(true);
                break;
        }
    }

}
