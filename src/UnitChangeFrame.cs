/*
 * UI frame that shows the main unit's name, its total HP, attack and cost, and face images for the
 * three positions of group 1, plus a button that opens the unit change popup. Initialize registers
 * the button, then queues loading the empty-slot texture ahead of a task that fills the display.
 * Closing the popup refills the display.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

/// <summary>
/// ユニット変更部C#
/// </summary>
public class UnitChangeFrame : MonoBehaviour
{
    [HeaderAttribute("ユニットカードの顔画像")]
    [SerializeField]
    private RawImage[] unitImages = null;

    [HeaderAttribute("ユニットグループ名テキスト")]
    [SerializeField]
    private Text unitListName;

    [HeaderAttribute("総HPテキスト")]
    [SerializeField]
    private Text totalHp = null;

    [HeaderAttribute("総ATKテキスト")]
    [SerializeField]
    private Text totalAtk = null;

    [HeaderAttribute("総CPテキスト")]
    [SerializeField]
    private Text totalCp = null;

    [HeaderAttribute("ユニット変更ボタン")]
    [SerializeField]
    private CanvasButton button = null;

    /// <summary>
    /// Empty-slot texture, set by the load queued in Initialize and used for positions without a
    /// card.
    /// </summary>
    private Texture noCardTexture;

    public void Initialize(TaskQueue task)
    {
        // 変更ボタンを登録
        button.SetType(MessageID.ButtonLabelUnitChange);
        button.ButtonTapped += OnClicked;


        // デフォルトテクスチャの読み込みを依頼
        task.EnqueueLoadTexture(CardMaster.GetCardFaceFileName(0), t => noCardTexture = t);

        // 更新を依頼
        task.Enqueue(() =>
        {
            // Queued after the texture load; task.Next is called afterwards so the queue
            // continues.
            SetUnitGroupData();
            task.Next();
        });
    }

    /// <summary>
    /// ユニットグループの情報を更新
    /// </summary>
    public void SetUnitGroupData()
    {
        // 現在メインとなっているユニットを取得
        var mainUnit = Player.Instance.GetMainUnit();

        // グループ名のセット
        this.unitListName.text = mainUnit.unitName;

        // 情報をセット
        this.totalHp.text = mainUnit.GetTotalHP().ToString();
        this.totalAtk.text = mainUnit.GetTotalAtk().ToString();
        this.totalCp.text = mainUnit.GetTotalCost().ToString();

        // カード情報をセット
        for (var i = 0; i < 3; i++)
        {
            // グループ1のカードを位置順に取得（位置は1始まり）
            var card = mainUnit.GetCardFromPosition(1, i + 1);

            // カードの画像をセット
            var img = this.unitImages[i];
            // A card face is assigned in the load callback, and img is declared inside the loop,
            // so each callback sets its own slot.
            if (card == null)
                img.texture = noCardTexture;
            else
                ResourceManager.Instance.LoadTexture(card.Master.GetCardFaceFileName(), tex => img.texture = tex);
        }
    }

    /// <summary>
    /// ボタンが押された
    /// </summary>
    public void OnClicked()
    {
        BasePopUp<UnitChangePopup>.CreateInstance(popup =>
            {
                // 閉じる処理を登録
                popup.OnClose += this.SetUnitGroupData;
            },
            PopUpAlphaType.Light);
    }
}
