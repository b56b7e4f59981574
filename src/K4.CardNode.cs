/*
 * One card in the horizontal card list. ChangeData binds a row: it loads the illustration, sets
 * the status text and shows the usage and lock badges. UpdateData applies pickup scaling, the
 * check mark and the sideways shift. Pointer-up toggles the check and picks the card up, and a
 * long tap opens the detail popup. An upward drag on a draggable card hands it to the shared
 * DraggingImage; when that drag ends, the manager's ChangeData hides this row or swaps it with the
 * card that comes back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CardNode : ListNodeBase<CardListData, CardListManager, CardScrollList>, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
	///<summary>選択されていない時の幅</summary>
	private const int PickupDeltaX = 19;

    [SerializeField]
	[Header("拡大させるゲームオブジェクト")]
    private GameObject scaleBaseObject;
	[Header("画像拡大サイズ")]
	[SerializeField]
	private float largeSize = 1.1f;

    [SerializeField][Header("イラスト画像")]
	private RawImage uiProfileImage;
	[SerializeField] [Header("ピックアップ中を表す枠")]
	private Image uiPickupImage;
	[SerializeField] [Header("チェック画像")]
	private Image uiCheckImage;

    [SerializeField]
    private Text statusLabel;
	[SerializeField]
	private Text statusValue;

    [SerializeField]
    private Image invalidImage;
    [SerializeField]
    private Sprite useProfileSprite;
    [SerializeField]
    private Sprite useUnitSprite;
    [SerializeField]
    private Sprite useEventUnitSprite;
    [SerializeField]
    private Image lockedImage;

    /// <summary>長押し検知用</summary>
    [SerializeField]
    private LongTapController longTapController;

	/// <summary>ドラッグ中かどうかを格納</summary>
	private bool isDragging;

	/// <summary>ドラッグ中の画像を管理するインスタンス</summary>
	private DraggingImage draggingImage;

	/// <summary>編成不可のカードに対するカラー</summary>
    private readonly Color InvalidColor = new Color(0.7f, 0.7f, 0.7f);

    /// <summary>移動方式がおかしくならないように左右のどちらにあったかを判定</summary>
    private bool isLeftThanPickup = true;

    /// <summary>
    /// Left empty so a click does nothing here; taps are handled in OnPointerUp, where drags and
    /// long taps can be filtered out.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData) { }

    private void Awake()
    {
        base.Awake();

        IsSelectable = true;
	}

    public override void ChangeData(int dataId, IListData iData)
    {
        Data = (CardListData)iData;

        // ステータスに表示する数値等を決定して格納する
        Data.Card.SetStatusText(listManager.Order, statusLabel, statusValue, false);

        // リソースを読み込んでUnitIconBaseに表示
        ResourceManager.Instance.LoadTexture(
            Data.Card.Master.GetCardFileName (), (tex) => 
            {
                // The load finishes later, and by then this node may be bound to another card, so
                // the texture is only used if its name still matches the current card.
                if (tex.name == Data.Card.Master.GetCardFileName())
                {
                    uiProfileImage.texture = tex;
                }
            },
            CardMemoryCalclator.Scale);

        // The node only toggles checks when the list allows multi-select and the row itself is
        // selectable.
        IsSelectable = Data.IsMultiSelect && Data.IsSelectable;
        uiProfileImage.color = Data.IsSelectable ? Color.white : InvalidColor;
        invalidImage.enabled = true;
        // Only one badge can show; the profile takes priority over the unit, and the unit over the
        // event unit.
        if (Data.UseProfile)
        {
            invalidImage.sprite = useProfileSprite;
        }
        else if (Data.UseUnit)
        {
            invalidImage.sprite = useUnitSprite;
        }
        else if (Data.UseEventUnit)
        {
            invalidImage.sprite = useEventUnitSprite;
        }
        else
        {
            invalidImage.enabled = false;
        }

        lockedImage.enabled = Data.Locked;

        // Rebinding treats the node as left of the pickup again, so the next Move works out its
        // shift from that state.
        isLeftThanPickup = true;

        base.ChangeData(dataId, iData);
    }

    public override void UpdateData()
	{
        // dataがnullの時に参照せれるのを防ぐ
        if (Data != null)
        {
            if (Data.IsPickuped)//選択されている時
            {
                uiPickupImage.enabled = true;
                // カードのサイズを大きくする
				scaleBaseObject.transform.SetLocalScale(largeSize, largeSize, 1f);
            }
            else//選択されていない時
            {
                uiPickupImage.enabled = false;
                // カードのサイズを小さくする
				scaleBaseObject.transform.SetLocalScale(1f, 1f, 1f);
            }

            // チェック画像の更新
            uiCheckImage.enabled = Data.IsSelected;

            // Runs on every update so that the sideways shift follows the current PickupId.
            Move();
        }
    }

	public void OnLongTap ()
    {
        // A long tap only picks the card up if it is not already picked up, so it never toggles
        // the pickup off.
        if (!Data.IsPickuped)//選択されたいない場合選択状態にする.。既にされていたらタップ式の縮小はできない
            Pickup ();
        // ドラッグ終了
        isDragging = false;

        // Scrolling is turned off while the popup is open and turned back on in OnClose.
        scrollList.ScrollRect.DisableDrag ();
        BasePopUp<IdolDetailPopup>.CreateInstance (popup => 
            {
                SoundManager.Instance.PlaySE (SE.SelectCursor, false, 0f);

                popup.Manager.SetUserCard(Data.Card, popup.Show, false);

                popup.OnClose += () => 
                {
                    scrollList.ScrollRect.EnableDrag ();
                    // A type change can change sorting and filtering, so the whole list reloads; a
                    // lock change only needs this row rechecked and redrawn.
                    if (popup.Manager.TypeChanged)
                    {
                        Data.Reload();
                        listManager.Reload();
                    }
                    else if (popup.Manager.LockChanged)
                    {
                        Data.Reload();
                        listManager.OnPickup(Data);
                        ChangeData(DataId, Data);
                    }
                };
            },PopUpAlphaType.Light);
	}

	public override void Pickup()
	{
		base.Pickup();
        // Tells the scroll list the new pickup index so that every node can shift with Move.
        scrollList.OnPickupChanged(DataId);
	}

    public virtual void OnPointerUp(PointerEventData eventData)
	{
		// A pointer-up that ends a scroll drag or follows a long tap does nothing else.
		if (!scrollList.ScrollRect.IsDragged && !longTapController.IsInvoked)//スクロールバーのドラッグとロングタップされていない時
		{
            bool isOverLimit = false;

            // A card that cannot be checked still plays the tap sound when it is not yet picked
            // up.
            if (!IsSelectable && !Data.IsPickuped)
            {
                SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0f);
            }

			if (IsSelectable)
			{
				// Once the limit is reached, unchecked cards cannot be checked, but checked cards
				// can still be unchecked.
				if (listManager.IsLimitSelect() && !Data.IsSelected)
                {
                    isOverLimit = true;
                }
				else
				{
					// チェック
					Data.IsSelected = !Data.IsSelected;
				}

				if (!Data.IsPickuped)
				{
					SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0f);
				}
			}

			// The card is picked up whether or not the check changed, so even a tap blocked by the
			// limit moves the focus.
			Pickup();

			if (isOverLimit)
			{
				// 最大数に達している場合
				listManager.TextAlert.Show(MessageID.SelectFullAlert, transform);
			}
		}
	}

	public void Move()
	{
        // Example: with PickupId 3, node 5 is to the right, so if it was left before it moves +19;
        // node 2 stays in place.
        bool isLeftThanEnough = scrollList.PickupId >= DataId;

        if (isLeftThanPickup && !isLeftThanEnough)
        {
            transform.AddPositionX(PickupDeltaX);
        }
        else if (!isLeftThanPickup && isLeftThanEnough)
        {
            transform.AddPositionX(-PickupDeltaX);
        }

        isLeftThanPickup = isLeftThanEnough;
    }

    public void BackDefaultPosition()
    {
        // Undoes the +19 shift when rebinding, so a node that was to the right of the pickup
        // returns to its slot.
        if (!isLeftThanPickup)
            transform.AddLocalPositionX(-PickupDeltaX);
    }

    /// <summary>ドラッグ開始時に呼び出される</summary>
    /// <param name="data">イベントデータ</param>
	public void OnBeginDrag(PointerEventData data)
	{
		if (scrollList.ScrollRect.CanDrag)
		{
			if (Data.IsDraggable)//ドラッグ可能
			{
				// Only a drag that starts mostly upward (y above the absolute x) lifts the card;
				// other drags only scroll.
				if (data.delta.y > Mathf.Abs(data.delta.x))// 縦方向の移動
				{
					longTapController.enabled = false;

					if (draggingImage == null)
					{
						draggingImage = FindObjectOfType<DraggingImage>();
					}

					// One card at a time: no new drag starts if the shared DraggingImage is
					// already carrying a card.
					if (!draggingImage.IsDragging)
					{
						draggingImage.BeginDrag(Data.Card);
						uiProfileImage.color = InvalidColor;
						isDragging = true;
					}
				}
			}

			// Passed to the scroll rect even when a card drag starts, so the scroll rect always
			// receives the begin/end pair.
			scrollList.ScrollRect.OnBeginDrag(data);
		}
	}

    /// <summary>ドラッグ中に毎フレーム呼び出される</summary>
    /// <param name="data">イベントデータ</param>
	public void OnDrag(PointerEventData data)
	{
		if (scrollList.ScrollRect.CanDrag)
	    {
	        // While a card is lifted, movement follows the dragging image and the list does not
	        // scroll.
	        if (isDragging)
	        {
				draggingImage.Drag(data.position);
	        }
	        else
	        {
	            scrollList.ScrollRect.OnDrag(data);
	        }
	    }
	}

    /// <summary>ドラッグ終了時に呼び出される</summary>
	/// <param name="data">イベントデータ</param>
	public void OnEndDrag(PointerEventData data)
    {
        if (isDragging)
        {
            uiProfileImage.color = Color.white;
            isDragging = false;
            longTapController.enabled = true;

            // EndDrag returns the card that comes back into the list, which may be null.
            NetworkModel.UserCard changeCard = draggingImage.EndDrag(this);

            // Nothing changes if the same card comes back; otherwise this row is hidden and the
            // returned card, if any, is shown.
            if(changeCard == null || changeCard != Data.Card)
            {
                if (Data.IsPickuped)
                {
                    // Before this row is hidden, the pickup moves to a neighbour: the next node
                    // for the first node, otherwise the previous one.
                    scrollList.PickupAt(this, (DataId <= 0) ? 1 : -1);
                }

                listManager.ChangeData(Data, changeCard);
            }
        }

		scrollList.ScrollRect.OnEndDrag(data);
	}
}
