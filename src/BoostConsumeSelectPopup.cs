/*
 * Popup shell for the boost choice; its initialization only hides the standard close button.
 */
using UnityEngine;


public class BoostConsumeSelectPopup : FlatPopup<BoostConsumeSelectPopup>
{
    protected override void initialize()
    {
        setCloseButton(false);
    }    
}
