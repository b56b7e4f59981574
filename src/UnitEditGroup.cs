/*
 * Holds a three-card unit and computes its totals: summed attack and HP text, the leader's battle
 * and live skill display taken from the first card, and a per-type live attack list. SetCards
 * fills the card slots that Calculate later reads through each card's Data. LiveAtkList is
 * allocated in Awake, so Calculate depends on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using NetworkModel;

public class UnitEditGroup : UnitEditIngToggleStatus{

  [SerializeField]UnitEditCard[] cards;
  public UnitEditCard[] Cards {get{ return cards; } }

  [SerializeField]Image battleSkillFrame;
  [SerializeField]Color lockedFrameColor;
  [SerializeField]Color releasedFrameColor;
  [SerializeField]Text battleSkillName;
  [SerializeField]Text battleSkillDescription;
  [SerializeField]Color lockedTextColor;
  [SerializeField]Color releasedTextColor;
  [SerializeField]GameObject battleSkillLocked;

  [SerializeField]Text liveSkillName;
  [SerializeField]Text liveSkillDescription;

  public long[] LiveAtkList{ get; private set; }

  void Awake(){
    // Six slots so the array can be indexed by LiveCardType values; slots Calculate never writes
    // stay zero.
    LiveAtkList = new long[6]; // ç©ºã®ã¨ã0
  }

  public void SetCards(UserCard[] cards){
    // Fills three slots regardless of input length; indexes past the end of a shorter array get
    // null.
    for(int i = 0; i < 3; ++i){
      // ã«ã¼ããªãããã¥ã¼ãã§æ¸¡ãããã¨ã§ã¯ãªãã¯
      this.cards[i].SetData(i >= cards.Length ? null : cards[i]);
    }
  }

  public void Calculate(){
    var cards = this.cards.Select(c => c.Data).ToArray();

    // ããã­ãæ´æ°
    atk.text = cards.Sum(c => c == null ? 0 : getAtk(c)).ToString();
    // Empty slots add zero to both totals.
    hp.text = cards.Sum(c => c == null ? 0 : getHp(c)).ToString();

    var leaderCard = this.cards[0].Data;

    LiveCardType leaderType = LiveCardType.notype;
    // Starts at 100 percent, and a leader's live skill Effect is added to it; an Effect of 20
    // gives 120.
    int leaderRate = 100;

    if (leaderCard != null){
      var battleSkill = leaderCard.Master.SkillLeaderMaster;
      var isLocked = leaderCard.IsLeaderSkillLocked();
      battleSkillFrame.color = isLocked ? lockedFrameColor : releasedFrameColor;
      battleSkillName.text = battleSkill.SkillName;
      battleSkillDescription.text = battleSkill.Description;
      battleSkillName.color = isLocked ? lockedTextColor : releasedTextColor;
      battleSkillDescription.color = isLocked ? lockedTextColor : releasedTextColor;
      battleSkillLocked.SetActive(leaderCard.IsLeaderSkillLocked());

      LiveSkillLeaderMaster liveSkill = leaderCard.Master.LiveSkillLeaderMaster;
      liveSkillName.text = liveSkill.SkillName;
      liveSkillDescription.text = liveSkill.Description;

      leaderType = leaderCard.Master.CardTypeMaster.LiveCardType;
      leaderRate += liveSkill.Effect;
    } else {
      battleSkillFrame.color = releasedFrameColor; 
      battleSkillName.text = string.Empty;
      battleSkillDescription.text = string.Empty;
      battleSkillName.color = releasedTextColor;
      battleSkillDescription.color = releasedTextColor;
      battleSkillLocked.SetActive(false);
      liveSkillName.text = string.Empty;
      liveSkillDescription.text = string.Empty;
    }
    // ã©ã¤ãã¹ãã¼ã¿ã¹è¨ç®
    for(var type = LiveCardType.vocal; type <= LiveCardType.dancer; ++type){
      LiveAtkList[(int)type] = (long)cards.Sum(d => {
        if (d == null) {
          // ã­ã£ã©é¸æã¯150%
          return 150f;
        } else {
          var cardType = d.Master.CardTypeMaster.LiveCardType;
          // Two percentages are multiplied and divided by 10000. For example, a 1000-atk card
          // matching both the type and the leader type at rate 120 gives 140*120*1000/10000 =
          // 1680, and a card matching neither gives 1000. The float sum is then truncated to long.
          return (float)((cardType == type ? 140 : 100) * (cardType == leaderType ? leaderRate : 100)) * (float)getAtk(d) / 10000f;
        }
      });
    }
  }
}
