/*
 * One slot of the event unit editor. It holds a card, lets the player drag the card away through
 * the shared dragging image, and opens the card's detail popup on a long tap. After each change it
 * asks the unit info to refresh the totals and the decide button. The stat getters read 0 for an
 * empty slot, so group sums still work.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PerforMatchUnitCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private DraggingImage draggingImage;

    [SerializeField]
    private LongTapController longTapController;

    [SerializeField]
    private PerforMatchUnitInfo info;
    
    [SerializeField]
    private CardIcon icon;
    
    /// <summary>
    /// True only between a drag this slot began and the end of that drag.
    /// </summary>
    private bool isDragging;
    
    /// <summary>
    /// Cleared while the detail popup is open, so no drag can start during it.
    /// </summary>
    private bool canDrag = true;

    public NetworkModel.UserCard Data { get; private set; }

    public long HP
    {
        get { return Data != null ? Data.hp : 0; }
    }

    public long Atk
    {
        get { return Data != null ? Data.atk : 0; }
    }

    public long Cost
    {
        get { return Data != null ? Data.Master.Cost : 0; }
    }

    public void SetCard(NetworkModel.UserCard data)
    {
        Data = data;
        if (Data != null)
        {
            icon.SetData(Data.Master);
        }
        else
        {
            icon.Clear();
        }
        info.UpdateNumber();
    }

    public void OnBeginDrag(PointerEventData data)
    {
        // Skips empty slots and drags begun while another drag is already underway.
        if (canDrag && Data != null && !draggingImage.IsDragging)
        {
            draggingImage.BeginDrag(Data);
            isDragging = true;
            
            // The icon stays blank while the card travels with the dragging image.
            icon.Clear();
            longTapController.enabled = false;
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (isDragging && canDrag)
        {
            draggingImage.Drag(data.position);
        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (isDragging)
        {
            // EndDrag returns what this slot holds afterwards, and SetCard shows it and refreshes
            // the totals.
            SetCard(draggingImage.EndDrag(this));
            isDragging = false;
            longTapController.enabled = true;
        }
    }

    public void OnLongTap()
    {
        if (Data == null)
        {
            return;
        }
        canDrag = false;
        // The first callback redraws the icon and totals after a type change in the popup; the
        // second lets dragging resume.
        IdolDetailPopup.ShowWithTypeChangedCallback(Data, () => {
            icon.SetData(Data.Master);
            info.UpdateNumber();
        }, () => {
            canDrag = true;
        });
    }
}
