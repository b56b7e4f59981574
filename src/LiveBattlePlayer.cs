/*
 * Holds one side of the battle: HP and its gauges, the rotation of teams, attack power built up
 * from combos, normal skills and special skills. Two instances point at each other through enemy,
 * and many effects write directly into the other side's fields (reflectPower, skillEffectRate,
 * isSkillDisable, isAttackDisable). Initialize sets up cards and queues the first team change on
 * the TaskQueue. After that, ManualUpdate is driven by beat numbers: power gathered from Perfect
 * results during the note window is released as a damage animation at EndBeat, and that
 * animation's callbacks apply the damage and any reflect. Special skills can only be armed before
 * StartBeat and are cleared whenever the team changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class LiveBattlePlayer : MonoBehaviour {

  private const int ChangeBeat = 62;
  private const float TempDamageReleaseTime = 0.5f;
  /// <summary>
  /// Scales a card's CurrentAtk into the power one Perfect adds, e.g. 1000 atk gives 230.
  /// </summary>
  private const float DamageRate = 0.23076923f;
  private const float AtkUpRate = 1.05f;

  [SerializeField]
  private Text nameText;

  [SerializeField]
  private LiveBattlePlayer enemy;

  [SerializeField]
  private LiveBattleEmergency emergency;

  [SerializeField]
  private LiveBattleCharacter[] characters;

  [SerializeField]
  private Image hpGauge;

  [SerializeField]
  private Image vitalGauge;

  [SerializeField]
  private Text hpText;

  [SerializeField]
  private Text maxHpText;

  [SerializeField]
  private SpriteNumber damageTextSmall;

  [SerializeField]
  private SpriteNumber damageText;

  [SerializeField]
  private SpriteNumber recoverText;

  [SerializeField]
  private SpriteNumber powerText;

  [SerializeField]
  private LiveBattleSkillGauge skillGauge;

  [SerializeField]
  private AnimationCallback damageAnimation;

  [SerializeField]
  private Animation skillDisableAnimation;

  [SerializeField]
  private Animation changeAnimation;

  [SerializeField]
  private GameObject reflectAnimation;

  [SerializeField]
  private GameObject attackDisableAnimation;

  [SerializeField]
  private bool playSe;

  public int HP { get; private set; }
  public int MaxHP { get; private set; }


  private LiveBattleUserInfo info;
  private LiveBattleTime time;
  private LiveBattleTeam[] teamList;
  private LiveBattleTeam currentTeam;
  private int currentTeamId = -1;
  private int[] cardTypeCount;
  private int power = 0;
  private int reflectPower = 0;

  [SerializeField]
  private Animation skillCutin;

  [SerializeField]
  private RawImage skillCutinChara;

  [SerializeField]
  private RawImage skillCutinCharaShadow;

  [SerializeField]
  private Text skillCutinText;

  [SerializeField]
  private GameObject[] skillIcons;

  [SerializeField]
  private GameObject skillLockObject;

  private float damageRecoverRate = 0f;
  private float damageReflectRate = 0f;
  private float skillEffectRate = 1f;
  private bool isSkillDisable = false;
  private bool isAttackDisable = false;

  [SerializeField]
  private LiveBattleSpecialSkillAnimation specialSkillAnimation;

  private SpecialSkillType[] specialSkills;
  private LiveBattleSE specialSkillTapSe = LiveBattleSE.SpecialSkillTap1;

  /// <summary>
  /// Sized before Initialize runs; specialSkills is indexed by character slot and cardTypeCount by
  /// (int)CardType.
  /// </summary>
  public LiveBattlePlayer() {
    this.specialSkills = new SpecialSkillType[3];
    this.cardTypeCount = new int[6];
  }

  public int MaxCombo { get { return this.skillGauge.MaxCombo; } }
  public bool IsDefenseUnit { get { return this.info.isDefenseUnit; } }

  public void Initialize(TaskQueue task, LiveBattleUserInfo info, LiveBattleTime time) {
    this.info = info;
    this.time = time;
    this.nameText.text = info.name;

    this.MaxHP = this.HP = (int)info.effectedHp;
    this.hpText.text = this.HP.ToString();
    this.maxHpText.text = this.MaxHP.ToString();

    // Teams whose cards are all empty (cardId 0) are dropped; cardTypeCount totals non-empty cards
    // over every kept team, not just the current one.
    this.teamList = info.teamList
      .Where(t => {
        if (t.cardList.All(c => c.cardId == 0)) {
          return false;
        }

        t.SetUp();
        t.cardList.ForEach(c => {
          if (c.cardId != 0) {
            c.SetUp(task);
            this.cardTypeCount[(int)c.CardType]++;
          }
        });
        return true;
      })
      .ToArray();

    // Queued so the callbacks and first team change run after the card setup tasks queued above.
    task.Enqueue(() => {
      this.setDamageCallback();
      this.changeTeam();
      task.Next();
    });
  }

  private void setDamageCallback() {
    this.damageAnimation.OnTrigger += () => {
      // Fires at the hit frame: all stored power goes to the enemy (0 if attacks are disabled),
      // and power is reset so the next turn starts empty.
      this.enemy.OnDamage(this.isAttackDisable ? 0 : this.power, true);
      this.power = 0;
      if (this.playSe) {
        LiveBattleSE.DamageHit3.Play();
      }
      // enemy.OnDamage has just set enemy.reflectPower from this hit, so this check already sees
      // the reflect it caused.
      if (this.isAttackDisable || this.enemy.reflectPower > 0) {
        this.enemy.attackDisableAnimation.SetActive(false);
        this.enemy.reflectAnimation.SetActive(true);
      }
      // With nothing to reflect the animation is closed here; otherwise it stays on so OnFinish
      // can send the reflect back.
      if (this.enemy.reflectPower == 0) {
        this.damageAnimation.gameObject.SetActive(false);
      }
    };
    this.damageAnimation.OnFinish += () => {
      // Reflected damage arrives as a non-attack hit, so it cannot trigger recovery or another
      // reflect.
      this.OnDamage(this.enemy.reflectPower, false);
      this.damageAnimation.gameObject.SetActive(false);
      this.enemy.reflectPower = 0;
    };
  }

  public void ManualUpdate() {
    if (this.time.OnBeat) {
      this.onBeatSpecialSkill();

      switch (this.time.Beat) {
      case 0:
        this.ReleaseTempDamage();
        break;
      // Beat 60: the swap animation plays only if another turn follows and there is a team to swap
      // to.
      case LiveBattleNoteManager.EndBeat + 4:
        if (!this.time.IsLastTurn && this.teamList.Length > 1) {
          this.changeAnimation.Play();
        }
        break;
      case ChangeBeat:
        if (!this.time.IsLastTurn) {
          this.changeTeam();
        }
        break;
      // Beat 56, the end of the note window: power stored during the window is shown and the
      // damage animation starts.
      case LiveBattleNoteManager.EndBeat:
        this.characters.ForEach(c => c.ReserPower());
        if (this.power != 0) {
          this.damageAnimation.gameObject.SetActive(true);
          this.powerText.SetNumber(this.power);
          if (this.playSe) {
            LiveBattleSE.DamageStart3.Play();
          }
        }
        break;
      }
    }
  }

  private void changeTeam() {
    // currentTeamId starts at -1, so the first call picks team 0; later calls cycle through
    // teamList.
    this.currentTeamId = (this.currentTeamId + 1) % this.teamList.Length;
    this.currentTeam = this.teamList[this.currentTeamId];

    int len = this.currentTeam.cardList.Count(c => c.cardId != 0);
    // isAllSet is true only when every character slot has a non-empty card; the loop reads
    // cardList[i] for each slot.
    bool isAllSet = (len == this.characters.Length);

    for (int i = 0; i < this.characters.Length; i++) {
      this.characters[i].SetCard(this.currentTeam.cardList[i], isAllSet);
    }

    this.resetSkillStatus();
  }

  public void Evaluate(LiveBattleEvaluation evaluation, int index) {
    if (evaluation == LiveBattleEvaluation.None) {
      // None is replaced by the member 3 after it with probability comboRate, or by the member 1
      // after it otherwise; only a result equal to Perfect goes on to add power.
      evaluation = LiveBattleEvaluation.None + (Random.value < this.info.comboRate ? 3 : 1);
    }

    if (evaluation != LiveBattleEvaluation.Perfect) {
      this.skillGauge.ResetCombo();
      return;
    }

    // The argument is false while a special skill is active.
    this.skillGauge.AddCombo(!this.IsSpecialSkillActive);

    for (int i = 0; i < this.characters.Length; i++) {
      if (this.currentTeam.cardList[i].cardId == 0) {
        continue;
      }
      // Normally only the character at index attacks; a TripleAttack special skill makes its slot
      // attack on every Perfect.
      if (i != index && this.specialSkills[i] != SpecialSkillType.TripleAttack) {
        continue;
      }
      float attackRate = this.specialSkills[i] == SpecialSkillType.AtkUp ? AtkUpRate : 1f;
      // Truncated to int, e.g. CurrentAtk 1000 with AtkUp gives 1000 * 1.05 * 0.23076923 = 242.
      int atk = (int)(this.currentTeam.cardList[i].CurrentAtk * attackRate * DamageRate);
      this.characters[i].AddPower(atk, this.specialSkills[i] != SpecialSkillType.None);
      this.power += atk;
    }
  }

  public void OnDamage(int damage, bool isAttack) {
    // The number is shown even for 0 damage, so a disabled attack still displays 0.
    var text = isAttack ? this.damageText : this.damageTextSmall;
    text.SetNumber(damage);
    text.gameObject.SetActive(true);

    if (damage <= 0) {
      return;
    }

    this.updateHp(-damage);
    // Recovery and reflect only follow an attack that this side survives, e.g. 400 damage with
    // damageRecoverRate 0.1 heals 40.
    if (isAttack && this.HP > 0) {
      this.OnRecover((int)(damage * this.damageRecoverRate));
      if (!this.isAttackDisable) {
        this.reflectPower = (int)(damage * this.damageReflectRate);
      }
    }
  }

  public void OnRecover(int point) {
    if (point <= 0) {
      return;
    }
    this.recoverText.SetNumber(point);
    this.recoverText.gameObject.SetActive(true);
    this.updateHp(point);
    // vitalGauge trails the HP gauge as pending damage and is never left below it after healing.
    this.vitalGauge.fillAmount = Mathf.Max(this.hpGauge.fillAmount, this.vitalGauge.fillAmount);
  }

  private void updateHp(int diff) {
    // HP stays within 0..MaxHP, and the gauge fill is HP / MaxHP.
    this.HP = Mathf.Clamp(this.HP + diff, 0, this.MaxHP);
    this.hpGauge.fillAmount = (float)this.HP / this.MaxHP;
    this.hpText.text =  this.HP.ToString();
    if (this.emergency != null) {
      this.emergency.UpdateStatus(this.hpGauge.fillAmount);
    }
  }

  public void ReleaseTempDamage() {
    this.StartCoroutine(this.releaseTempDamage());
  }

  private IEnumerator releaseTempDamage() {
    float from = this.vitalGauge.fillAmount;
    float to = this.hpGauge.fillAmount;
    // Moves vitalGauge down to the HP gauge over 0.5 seconds of frame time, then snaps it to the
    // exact value.
    for (float t = 0f; t < TempDamageReleaseTime; t += Time.deltaTime) {
      this.vitalGauge.fillAmount = Mathf.Lerp(from, to, t / TempDamageReleaseTime);
      yield return null;
    }
    this.vitalGauge.fillAmount = to;
  }

  public int GetCardTypeCount(LiveCardType type) {
    return this.cardTypeCount[(int)type];
  }

  /// <summary>
  /// Runs on each team change, so all skill-applied rates, locks and special skills last only for
  /// one team's turn.
  /// </summary>
  private void resetSkillStatus() {
    this.damageRecoverRate = 0f;
    this.damageReflectRate = 0f;
    this.skillEffectRate = 1f;
    this.isSkillDisable = false;
    this.isAttackDisable = false;
    this.showCharacterSkillIcon();
    this.skillLockObject.SetActive(false);

    this.skillIcons.Where(icon => icon != null).ForEach(icon => {
      icon.SetActive(false);
    });

    for (int i = 0; i < this.characters.Length; i++) {
      this.specialSkills[i] = SpecialSkillType.None;
      this.characters[i].HideSpecialSkill();
    }

    this.IsSpecialSkillActive = false;
    this.specialSkillTapSe = LiveBattleSE.SpecialSkillTap1;
  }

  public List<LiveBattleSkill>[] SelectSkills() {
    // Five buckets indexed by SKillPriority; a bucket can be empty.
    var skillList = new List<LiveBattleSkill>[5];
    for (int i = 0; i < skillList.Length; i++) {
      skillList[i] = new List<LiveBattleSkill>();
    }

    var leaderSkill = this.currentTeam.LeaderSkill;
    if (leaderSkill.CanApply(this, this.time.Turn)) {
      skillList[(int)leaderSkill.SKillPriority].Add(leaderSkill);
    }

    // At most one member skill is chosen: applicable ones are shuffled by random keys and the
    // first is taken.
    var memberSkill = this.currentTeam.cardList
      .Where(c => (c.MemberSkill != null) && c.MemberSkill.CanApply(this, this.time.Turn))
      .Select(c => c.MemberSkill)
      .OrderBy(_ => Random.value)
      .FirstOrDefault();
    if (memberSkill != null) {
      skillList[(int)memberSkill.SKillPriority].Add(memberSkill);
    }

    return skillList;
  }

  public void ApplySkill(LiveBattleSkill skill) {
    // A use is spent even when the skill is blocked below.
    skill.DecrementLimit();

    // While disabled, only a SkillDisable skill still takes effect; others just play the blocked
    // cut-in.
    if (this.isSkillDisable && skill.EffectType != LiveBattleSkill.Type.SkillDisable) {
      playSkillCutin(skill, false);
      return;
    }
    playSkillCutin(skill);

    float baseEffect = skill.EffectParam / 100f;
    // e.g. EffectParam 20 with skillEffectRate 1.5 gives an effect of 0.3.
    float effect = baseEffect * this.skillEffectRate;
    applySkillEffect(skill, baseEffect, effect);

    var icon = this.skillIcons[(int)skill.EffectType];
    if (icon != null && !icon.activeSelf) {
      // The newest active icon is moved to the end of its siblings.
      icon.transform.SetAsLastSibling();
      icon.SetActive(true);
    }
  }

  private void applySkillEffect(LiveBattleSkill skill, float baseEffect, float effect) {
    switch (skill.EffectType) {
    case LiveBattleSkill.Type.AttackUp:
      skill.ModulateAttack(this.currentTeam.cardList, effect);
      this.showCharacterSkillIcon();
      break;
    case LiveBattleSkill.Type.AttackDown:
      skill.ModulateAttack(this.enemy.currentTeam.cardList, -effect);
      this.enemy.showCharacterSkillIcon();
      break;
    case LiveBattleSkill.Type.HpUp:
      this.OnRecover((int)(skill.Card.hp * effect));
      break;
    case LiveBattleSkill.Type.HpDown:
      this.enemy.OnDamage((int)(skill.Card.atk * effect), false);
      this.enemy.ReleaseTempDamage();
      break;
    case LiveBattleSkill.Type.DamageRecover:
      this.damageRecoverRate += effect;
      break;
    case LiveBattleSkill.Type.DamageReflect:
      this.damageReflectRate += effect;
      break;
    case LiveBattleSkill.Type.SkillUp:
      // SkillUp and SkillDown change the rate by the unscaled value, so they are not boosted by
      // the rate they change.
      this.skillEffectRate += baseEffect;
      this.showCharacterSkillIcon(baseEffect);
      break;
    case LiveBattleSkill.Type.SkillDown:
      this.enemy.skillEffectRate -= baseEffect;
      this.enemy.showCharacterSkillIcon(-baseEffect);
      break;
    case LiveBattleSkill.Type.SkillDisable:
      this.enemy.isSkillDisable = true;
      this.enemy.skillDisableAnimation.Play();
      break;
    case LiveBattleSkill.Type.AttackDisable:
      // The enemy's attacks are blocked, but the indicator shown is this side's.
      this.enemy.isAttackDisable = true;
      this.attackDisableAnimation.SetActive(true);
      break;
    }
  }

  private void playSkillCutin(LiveBattleSkill skill, bool isEnable = true) {
    this.skillCutinChara.texture = skill.Card.Texture;
    this.skillCutinCharaShadow.texture = skill.Card.Texture;
    this.skillCutinText.text = skill.Name;
    this.skillCutin.gameObject.SetActive(true);
    // Stopping first restarts the cut-in when a second skill comes in while it is still playing;
    // variant 0 means applied, 1 means blocked.
    this.skillCutin.Stop();
    this.skillCutin.Play(isEnable ? 0 : 1);
    LiveBattleSE.Skill.Play();
  }

  public void showCharacterSkillIcon(float skillEffectDiff = 0f) {
    for (int i = 0; i < this.characters.Length; i++) {
      this.characters[i].PlaySkillEffect(this.skillEffectRate, skillEffectDiff);
    }
  }

  public bool IsSpecialSkillActive { get; private set; }
  public int SpecialSkillInvokeCount { get; private set; }

  private void onBeatSpecialSkill() {
    // At beat 0 a full gauge puts the characters on standby for the player to pick a special
    // skill.
    if ((this.time.Beat == 0) && (this.skillGauge.Point >= 1f)) {
      this.characters.ForEach(c => c.StandbySpecialSkill());
    } else if (this.time.Beat == LiveBattleNoteManager.StartBeat) {
      this.invokeSpecialSkillOfCpu();

      this.characters.ForEach(c => c.HideSpecialSkill());
      this.specialSkillAnimation.Play(this.currentTeam.cardList, this.specialSkills);
    }
  }

  public void InvokeSpecialSkill(int index) {
    // Allowed only before StartBeat, with at least one full gauge point, and once per slot.
    if ((this.time.Beat < LiveBattleNoteManager.StartBeat) && (this.skillGauge.Point >= 1f) && (this.specialSkills[index] == SpecialSkillType.None)) {
      this.invokeSpecialSkill(index);
      this.specialSkillTapSe.Play();
      // Each successful tap moves to the next tap sound; resetSkillStatus starts the sequence
      // again.
      this.specialSkillTapSe++;
    }
  }

  private void invokeSpecialSkill(int index) {
    // An empty slot is ignored, with no gauge cost.
    if (this.currentTeam.cardList[index].cardId == 0) {
      return;
    }

    this.specialSkills[index] = this.currentTeam.cardList[index].SpecialSkill;
    this.characters[index].ActivateSpecialSkill();

    this.IsSpecialSkillActive = true;
    this.skillGauge.UpdatePoint(-1f);
    this.SpecialSkillInvokeCount++;

    // Once the gauge can no longer pay, slots that were not picked drop their standby display.
    if (this.skillGauge.Point < 1f) {
      for (int i = 0; i < this.characters.Length; i++) {
        if (this.specialSkills[i] == SpecialSkillType.None) {
          this.characters[i].HideSpecialSkill();
        }
      }
    }
  }

  private void invokeSpecialSkillOfCpu() {
    var skillCondtion = this.info.specialSkillConditionList;
    if (skillCondtion == null) {
      return;
    }

    // Index j is the character slot; the whole routine stops at the first failed roll or when the
    // gauge is below 1, so later conditions are not tried.
    for (int i = 0; i < skillCondtion.Length; i++) {
      for (int j = 0; j < skillCondtion[i].rateList.Length; j++) {
        if (Random.value > skillCondtion[i].rateList[j] || this.skillGauge.Point < 1f) {
          return;
        }
        if (this.specialSkills[j] == SpecialSkillType.None) {
          this.invokeSpecialSkill(j);
        }
      }
    }
  }
}
