/*
 * Displays one ItemListData row. ChangeData fills the image, name, description, and owned and
 * maximum counts, then lets the data set the button's state and label. Start wires the button to
 * Data.OnTap with this node's list manager, then calls UpdateData.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム用ノード
/// </summary>
public class ItemNode : ListNodeBase<ItemListData, ItemListManager, ItemScrollList>
{
    /// <summary>
    /// アイテムの画像
    /// </summary>
    [SerializeField]
    private RawImage itemImage;

    /// <summary>
    /// アイテム名
    /// </summary>
    [SerializeField]
    private Text itemName;

    /// <summary>
    /// アイテムの説明
    /// </summary>
    [SerializeField]
    private Text itemDescription;

    /// <summary>
    /// 現在持ってるアイテムの数
    /// </summary>
    [SerializeField]
    private Text curItemNumber;

    /// <summary>
    /// 所持上限
    /// </summary>
    [SerializeField]
    private Text maxItemNumer;
    
    /// <summary>
    /// ボタン
    /// </summary>
    [SerializeField]
    protected CanvasButton button;


    private void Start()
    {
        IsSelectable = true;
        button.ButtonTapped += () => { Data.OnTap(listManager); };
        UpdateData();
       
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        // iData must be an ItemListData; otherwise the cast gives null and the Master access below
        // throws. base.ChangeData runs last, after the view is filled.
        Data = iData as ItemListData;
        ResourceManager.Instance.LoadTexture(Data.Master.GetItemFileName(), (t) =>
        {
            itemImage.texture = t;
        }, 1f);
        itemName.text = Data.Master.ItemName.ToNonBreakingSpace();
        itemDescription.text = Data.Master.Description.ToNonBreakingSpace();

        curItemNumber.text = Data.CurrentItemNum.ToString();
        maxItemNumer.text = Data.Master.MaxNum.ToString();
        Data.ChangeButton(button);
        base.ChangeData(dataId, iData);

    }
}
