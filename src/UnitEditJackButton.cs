/*
 * Shows a team icon button for a nonzero team id, and tapping it opens a popup for that team.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitEditJackButton : MonoBehaviour {
  [SerializeField]Button button;

  [SerializeField]Sprite[] teamIconSprites;

  [SerializeField]Image icon;

  public void Initialize(long teamId){
    // Zero returns early, leaving the button and icon as they were.
    if (teamId == 0){
      // èª²éãªã
      return;
    }

    // The team id indexes the sprite array directly, so it must be less than the array's length.
    icon.sprite = teamIconSprites[teamId];
    button.gameObject.SetActive(true);

    button.AddTapSE();
    button.onClick.AddListener(() =>
      BasePopUp<JackTeamCheckPopup>.CreateInstance(popup => {
        popup.SetData(teamId);
        popup.Show();
      }, PopUpAlphaType.Light));
  }

  
}
