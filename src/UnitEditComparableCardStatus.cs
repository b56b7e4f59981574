/*
 * Shows one card's status with its battle and live leader skills. When a compare target holding
 * data is set, it colours the HP and attack text and shows up or down icons from the difference
 * against that target. setData fills the panel from Data, and Clear resets it to a fill string.
 * Both finish by refreshing the selecting card node's cover if one is set. A long tap opens a
 * detail popup that calls setData again through its type-changed callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitEditComparableCardStatus:UnitEditCardStatus{
  
  [SerializeField]UnitEditComparableCardStatus compareTarget;
  [SerializeField]Color upColor;
  [SerializeField]Color downColor;
  [SerializeField]GameObject hpUpIcon;
  [SerializeField]GameObject hpDownIcon;
  [SerializeField]GameObject atkUpIcon;
  [SerializeField]GameObject atkDownIcon;

  [SerializeField]Text battleLeaderSkillName;
  [SerializeField]Text battleLeaderSkillDescription;
  [SerializeField]GameObject battleLeaderSkillLocked;

  [SerializeField]Text liveLeaderSkillName;
  [SerializeField]Text liveLeaderSkillDescription;

  public CardIconNode SelectingCardNode{ get; set; }

  protected override void setData(){
    base.setData();
    
    // Both sides are read through the same toggle on this object, so the two cards are compared
    // under the same mode.
    if (compareTarget != null && compareTarget.Data != null){
      showDiff(hp, hpUpIcon, hpDownIcon, getHp(Data) - getHp(compareTarget.Data));
      showDiff(atk, atkUpIcon, atkDownIcon, getAtk(Data) - getAtk(compareTarget.Data));
    }
      
    SkillLeaderMaster battleSkill = Data.Master.SkillLeaderMaster;
    battleLeaderSkillName.text = battleSkill.SkillName;
    battleLeaderSkillDescription.text = battleSkill.Description;
    battleLeaderSkillLocked.SetActive(Data.IsLeaderSkillLocked());

    LiveSkillLeaderMaster liveSkill = Data.Master.LiveSkillLeaderMaster;
    liveLeaderSkillName.text = liveSkill.SkillName;
    liveLeaderSkillDescription.text = liveSkill.Description;

    if (SelectingCardNode != null){
      SelectingCardNode.UpdateSelectingCover();
    }
  }

  void showDiff(Text text, GameObject upIcon, GameObject downIcon, long diff){

    // A zero difference falls back to the base class's toggle-dependent colour. For example, HP
    // 5200 against 5000 gives diff 200, which selects upColor and shows only the up icon.
    text.color = diff == 0 ? (isIng.isOn ? ingColor : normalColor) : (diff > 0 ? upColor : downColor);
    upIcon.SetActive(diff > 0);
    downIcon.SetActive(diff < 0);
  }

  public override void Clear(string fillString="---"){
    base.Clear(fillString);

    // Passing zero restores both colours and hides all four arrow icons.
    if (compareTarget != null){
      showDiff(hp, hpUpIcon, hpDownIcon, 0);
      showDiff(atk, atkUpIcon, atkDownIcon, 0);
    }
      
    battleLeaderSkillName.text = fillString;
    battleLeaderSkillDescription.text = fillString;
    battleLeaderSkillLocked.SetActive(false);

    liveLeaderSkillName.text = fillString;
    liveLeaderSkillDescription.text = fillString;

    if (SelectingCardNode != null){
      SelectingCardNode.UpdateSelectingCover();
    }
  }

  public void OnLongTap(){
    // setData is the callback, so the panel is rebuilt from Data when the popup reports a type
    // change.
    IdolDetailPopup.ShowWithTypeChangedCallback(Data, setData, null);
  }
}
