/*
 * Base for one visible row. It finds its manager and scroll list among its parents, paints its
 * background from the data's pickup or selected flag, and turns taps into selection toggles and
 * pickups. A first tap clears every other pickup and picks this row up; a second tap on the picked
 * row calls the manager's OnPickup and then OnDecide. Subclasses assign Data before calling base
 * ChangeData, which repaints; while Data is null, repainting, taps and pickup do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// アイコン一つ分の表示データを管理するクラスの基本となる
/// </summary>
public class ListNodeBase<GenericData, GenericManager, GenericScroll>
    : ListNode
    , IPointerClickHandler
    where GenericData : IListData
    where GenericManager : ListManagerBase<GenericData, GenericScroll>
    where GenericScroll : ScrollListBase<GenericData>
{
    [SerializeField]
    protected Image uiBaseImage;

    protected GenericManager listManager;
    protected GenericScroll scrollList;

    // 現在このノードで表示しているデータ
    [HideInInspector]
    public GenericData Data;

    /// <summary>
    /// Awake時コールバック
    /// </summary>
    protected void Awake()
    {
        //親から取ってくる方が楽
        this.listManager = this.GetComponentInParent<GenericManager>();
        this.scrollList = this.GetComponentInParent<GenericScroll>();
    }

    /// <summary>
    /// 割り当てるリストの情報
    /// </summary>
    /// <param name="dataId"></param>
    /// <param name="data"></param>
    public override void ChangeData(int dataId, IListData data)
    {
        this.DataId = dataId;
		this.UpdateData();
	}

	/// <summary>
	/// このノードに割り当てるデータの中身を更新してビューに反映する
	/// </summary>
	public override void UpdateData()
	{
        if (null != this.Data
            && null != this.listManager
            && null != this.uiBaseImage)
        {
            // Pickup takes priority over selection, so a row that is both picked and selected
            // shows PickupedSprite. A null sprite falls through to the next case, ending at
            // NormalSprite.
            if (this.Data.IsPickuped
                && this.listManager.PickupedSprite != null)//選択中
            {
                this.uiBaseImage.sprite = this.listManager.PickupedSprite;
            }
            else if (this.Data.IsSelected
                && this.listManager.SelectedSprite != null)//チェックマーク済み
            {
                this.uiBaseImage.sprite = this.listManager.SelectedSprite;
            }
            else//なんかしたものではない
            {
                this.uiBaseImage.sprite = this.listManager.NormalSprite;
            }
        }
    }

    /// <summary>
    /// タップ、クリックされた時に実行されるメソッド
    /// </summary>
    /// <param name="eventData"></param>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (null == this.Data)
            return;

        // Taps are ignored while the scroll rect reports a drag.
        if (!scrollList.ScrollRect.IsDragged)//ドラッグしてなかった
        {
            if (this.IsSelectable)
            {
                this.Data.IsSelected = !this.Data.IsSelected;

                // The sound plays here only for rows not yet picked up; for a picked row, Pickup
                // plays it instead.
                if (!Data.IsPickuped)
                {
                    // 選択状態の変更があったときだけ音鳴らす
                    SoundManager.Instance.PlaySE(SE.ButtonTap);
                }
            }

            // Runs even when IsSelectable is false, so rows that cannot be selected can still be
            // picked up and decided.
            this.Pickup();

        }
    }

    /// <summary>
    /// リストでPickupに選択された際に呼ばれるメソッド
    /// </summary>
    public override void Pickup()
    {
        if(null == this.Data)
        {
            return;
        }

        //そのnodeが属するリストのピックアップは全部オフにして処理
        if (Data.IsPickuped){ //Pickupedを再度叩いたら
            // Second tap: the flag stays set, and the manager gets OnPickup followed by OnDecide.
            this.listManager.OnPickup(this.Data);

            SoundManager.Instance.PlaySE(SE.ButtonTap);

            this.UpdateData();

            this.listManager.OnDecide(this.Data);

        }
        else{
            // Release comes before the flag is set, so only this row remains picked up.
            this.listManager.ReleasePickupAll();
            this.Data.IsPickuped = true;
            this.UpdateData();

            //ピックアップに表示するのは最終選択したアイテムのみにして
            //尚かつ、もしスクロールなどで再度ケーション再開した場合でも
            //間違ったものを選ばない。
            this.scrollList.OnPickup(this);
            this.listManager.OnPickup(this.Data);
        }
    }
}
