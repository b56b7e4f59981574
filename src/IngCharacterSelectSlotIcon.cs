/*
 * Draws one ornament slot: a lock for unavailable slots; otherwise slotStatus[1] when an ornament
 * sits at this slot's position and slotStatus[0] when none does.
 */
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class IngCharacterSelectSlotIcon : MonoBehaviour
{
    [SerializeField]
    private Image slotIcon;
    
    [SerializeField]
    private Image lockImage;
    
    [SerializeField]
    private Sprite[] slotStatus;

    public void SetData(UserOrnament[] ornamentList, int nodeIndex, bool isUnlock)
    {
        // Reset first so a reused icon never keeps the previous character's sprite; locked slots
        // stay on slotStatus[0].
        this.slotIcon.sprite = this.slotStatus[0];
        this.lockImage.gameObject.SetActive(isUnlock == false);

        if (isUnlock == false) return;
        
        // nodeIndex is the loop counter from UpdateSlot, matched against each ornament's
        // slotPosition.
        var ornament = ornamentList.FirstOrDefault(o => o.slotPosition == nodeIndex);
        this.slotIcon.sprite = (ornament != null) ? this.slotStatus[1] : this.slotStatus[0];
    }
}
