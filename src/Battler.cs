/*
 * Drives one side's battle presentation, player or enemy by type: it loads card illustrations into
 * SsSprite character sprites, plays combo cut-ins, shows HP as a number string and a gauge, and
 * replays a turn as a TaskQueue of animations. Setup has an order: SetVsCharaTexture fills
 * teamList and validTeamList, AddBonusEffectHp and AddComboEffectHp raise maxHp, and then
 * SetupHpBar hands maxHp to the gauge. During PlayTurn each queued step waits on an
 * AnimationFinished handler and then calls queue.Next. The last step calls the opponent's Damage,
 * which reports back through the callback. ChangeTeam and ToLastState pick the team from the turn
 * number over validTeamList, and AbortCombo and AbortTurn cut the presentation short.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;
using NetworkModel;

/// <summary>
/// バトルのユニット
/// </summary>
public class Battler : MonoBehaviour
{
    #region Constant

    /// <summary>
    /// Combo texture file name: comboId is zero-padded to four digits and this side's Type to two,
    /// so combo 12 shown on the Enemy side loads "combo_0012_02.png".
    /// </summary>
    private const string ComboTextBaseString = "combo_{0:D4}_{1:D2}.png";
    /// <summary>
    /// Stride between teams in ssVsCharaList: team number n owns entries 3(n-1) to 3(n-1)+2.
    /// </summary>
    private const int TeamInUnit = 3; // ユニットは3PT
    /// <summary>
    /// Number of card slots read per team; the card and sprite lists passed to the loading methods
    /// need at least this many entries.
    /// </summary>
    private const int MemberInTeam = 3; // PTは3人

    private const int MaxHpLength = 8; // HPの桁数

    /// <summary>
    /// Step count handed to the HP number animation.
    /// </summary>
    private const int HpAnimationStep = 10; // HPの増減が安定して見えるステップ数

    /// <summary>
    /// Frames waited after the advantage-type sprite is activated before it starts playing.
    /// </summary>
    private const int AdvantageTypeWaitFrame = 50;
    /// <summary>
    /// Number of frames after EventFrameCharaDamaged at which each turn character sprite pauses
    /// itself; SetCountdownCharaTexture registers that pause event.
    /// </summary>
    private const int DamageAnimationLength = 20; // 全ダメージ表示の長さ

    /// <summary>
    /// Texture slot numbers inside an SsSprite. In ssChangeTeam, slots 1 to 3 hold the team now
    /// shown (slot i+1 for member i), and slots 4 to 6 hold the team being switched in.
    /// </summary>
    enum SsSpriteIndex
    {
        Character = 1,

        ChangeTeamOffsetPrevious = 1,
        ChangeTeamOffsetNext = 4,

        MemberSkillName = 4,
    };

    /// <summary>
    /// Animation frame numbers used with AddFrameEvent and AnimFrame. Vs characters rest paused at
    /// ComboCharaStay; a combo flash jumps to ComboCharaFlashStart and returns to the stay frame at
    /// ComboCharaFlashEnd. The SkillDamage and Reflect pairs split one effect sprite into a first
    /// part that stops at the End frame and a second part played later from the Start frame.
    /// </summary>
    enum EventFrame
    {
        ComboCharaStay = 195,
        ComboCharaFlashStart = 200,
        ComboCharaFlashEnd = 230,

        ComboCutinPause = 15,

        SkillDamageEffectEnd = 56,
        SkillDamageActiveStart = 65,

        ReflectEffectEnd = 40,
        ReflectActivateStart = 64,

        MemberSkillCutinShowText = 12,
        MemberSkillCutinHideText = 36,
    };

    /// <summary>
    /// Values of SkillActivated.effect. For Damage, HealWhenDamaged and Reflect the same value also
    /// indexes ssSkillEffectList, so Damage uses entry 4 and Reflect uses entry 6, the entries
    /// Awake prepares.
    /// </summary>
    enum ActivatedSkillType
    {
        Heal = 3, // 回復
        Damage = 4, // 攻撃
        HealWhenDamaged = 5, // ダメージを受けたとき回復
        Reflect = 6, // ダメージを受けたとき攻撃
        WeakenSkill = 8, // スキル封印
    }

    #endregion

    /// <summary>
    /// Its int value goes into the combo file name and the gauge setup.
    /// </summary>
    public enum Type
    {
        Player = 1,
        Enemy = 2,
    } 
    #region SerializeField

    /// <summary>
    /// Vs-screen characters for all teams, TeamInUnit per team; combo positions index into it from
    /// 1.
    /// </summary>
    [SerializeField]
    private List<SsSprite> ssVsCharaList;

    /// <summary>
    /// One sprite per member of the team shown during turns.
    /// </summary>
    [SerializeField]
    private List<SsSprite> ssTurnCharaList;

    [SerializeField]
    private SsSprite ssMatchType;

    [SerializeField]
    private SsSprite ssAdvantageType;

    [SerializeField]
    private SsSprite ssComboCutin;

    [SerializeField]
    private SsSprite ssComboText;

    [SerializeField]
    private SsSprite ssComboEffect;


    [SerializeField]
    private SsSprite ssAudience;

    [SerializeField]
    private SsSprite ssMemberSkillCutin;

    [SerializeField]
    private SsSprite ssLeaderSkillCutin;

    /// <summary>
    /// Effect sprites indexed by effect value; the other Battler reads this list through opponent.
    /// </summary>
    [SerializeField]
    private List<SsSprite> ssSkillEffectList;

    [SerializeField]
    private SsSprite ssAttack;

    [SerializeField]
    private SsSprite ssBackgroundEffectBurst;

    [SerializeField]
    private SsSprite ssBackgroundEffect;

    [SerializeField]
    private List<SsSprite> ssShootingStar;

    /// <summary>
    /// Team-change animation that holds the current team's textures in slots 1 to 3 and the
    /// incoming team's textures in slots 4 to 6.
    /// </summary>
    [SerializeField]
    private SsSprite ssChangeTeam;


    [SerializeField]
    private Type type;

    /// <summary>
    /// The other side: PlayTurn plays its effect sprites and ends by calling its Damage.
    /// </summary>
    [SerializeField]
    private Battler opponent;

    [SerializeField]
    private ImageString hpImageString;

    [SerializeField]
    private Image teamNo;

    [SerializeField]
    private BattleHpGauge gauge;


    /// <summary>
    /// Indexed by team number in ChangeTeam; SetupHpBar shows entry 1.
    /// </summary>
    [SerializeField]
    private Sprite[] teamNoSprites;

    [SerializeField]
    private BattleSpriteString spriteStringHpUp;

    [SerializeField]
    private BattleSpriteString spriteStringHpDown;

    [SerializeField]
    private BattleSpriteString spriteStringDamage;

    [SerializeField]
    private Vector3 hpUpPosition;

    [SerializeField]
    private Vector3 hpDownPosition;

    [SerializeField]
    private Text memberSkillName;

    /// <summary>
    /// Texture slot in ssComboText that receives each combo's image.
    /// </summary>
    [SerializeField]
    private int SsSpriteIndexComboText;

    /// <summary>
    /// Frame where the turn characters' damage animation begins.
    /// </summary>
    [SerializeField]
    private int EventFrameCharaDamaged;

    [SerializeField]
    private Texture conboCutInTexture;
    #endregion

    private readonly SsIndices ComboLineIndex = new SsIndices(1, 5);
    private readonly SsIndices CharaAppearIndex = new SsIndices(0, 5);
    private readonly SsIndices CharaFlashIndex = new SsIndices(0, 6);
    private readonly SsIndices CharaDisappearIndex = new SsIndices(0, 8);

    private readonly SsIndices TurnCharaIndex = new SsIndices(0, 5);
    private readonly SsIndices TurnCharaHideIndex = new SsIndices(0, 8);

    private readonly SsIndices SkillCutinCharaIndex = new SsIndices(0, 5);
    private readonly SsIndices SkillCutinShadowIndex = new SsIndices(0, 6);
    private readonly SsIndices SkillLeaderNameIndex = new SsIndices(2, 6);

    /// <summary>
    /// ShowConey
    /// </summary>
    public Action<string> ShowConey;

    /// <summary>
    /// SsSkillEffectList
    /// </summary>
    public List<SsSprite> SsSkillEffectList { get { return ssSkillEffectList; } }

    /// <summary>
    /// 現在のHP
    /// </summary>
    public long Hp { get; private set; }

    /// <summary>
    /// Cap for Hp, and it only grows. AddBonusEffectHp, AddComboEffectHp and SetupHpBar each add to
    /// it and nothing here resets it, so calling SetupHpBar twice adds baseHp twice.
    /// </summary>
    long maxHp; // 表示上の最大HP

    /// <summary>
    /// Set by SetVsCharaTexture and indexed by turn.team - 1 in PlayTurn.
    /// </summary>
    Team[] teamList;

    /// <summary>
    /// Step queue of the current turn; PlayTurn replaces it and AbortTurn clears it.
    /// </summary>
    TaskQueue queue = new TaskQueue();

    /// <summary>
    /// Activated skills of the current turn grouped by effect. PlayTurn rebuilds it, and
    /// effectSkill's handlers read it later while the turn plays.
    /// </summary>
    AutoInitializeDictionary<ActivatedSkillType, List<global::NetworkModel.SkillActivated>> skillActivatedDict;

    /// <summary>
    /// Teams with at least one non-zero card, in teamList order; getTeamNum rotates through it.
    /// Entries are only ever appended, so a second SetVsCharaTexture call adds the teams again.
    /// </summary>
    List<Team> validTeamList = new List<Team>();

    /// <summary>
    /// HpUpPosition
    /// </summary>
    public Vector3 HpUpPosition { get { return hpUpPosition; } }

    /// <summary>
    /// Registers frame events once when the component wakes: the member skill name text is switched
    /// on and off at two cut-in frames, and two effect sprites are split into two parts.
    /// </summary>
    private void Awake()
    {
        ssMemberSkillCutin.AddFrameEvent((int)EventFrame.MemberSkillCutinShowText, () =>
        {
            memberSkillName.gameObject.SetActive(true);
        });
        ssMemberSkillCutin.AddFrameEvent((int)EventFrame.MemberSkillCutinHideText, () =>
        {
            memberSkillName.gameObject.SetActive(false);
        });

        // The reflect effect stops at frame 40 and raises AnimationFinished by hand, so handlers
        // waiting on the first part fire without the rest playing. PlayTurn later resumes it from
        // ReflectActivateStart for the second part.
        var ssReflect = ssSkillEffectList[6];

        ssReflect.AddFrameEvent((int)EventFrame.ReflectEffectEnd, () =>
        {
            ssReflect.Pause();

            if (ssReflect.AnimationFinished != null)
            {
                ssReflect.AnimationFinished(ssReflect);
            }
        });

        // Same split for the damage effect in entry 4: it stops at frame 56 and resumes from
        // SkillDamageActiveStart when a Damage skill step runs.
        var ssDamageOnTurnBegin = ssSkillEffectList[4];

        ssDamageOnTurnBegin.AddFrameEvent((int)EventFrame.SkillDamageEffectEnd, () =>
        {
            ssDamageOnTurnBegin.Pause();

            if (ssDamageOnTurnBegin.AnimationFinished != null)
            {
                ssDamageOnTurnBegin.AnimationFinished(ssDamageOnTurnBegin);
            }
        });
    }

    /// <summary>
    /// キャラクタのテクスチャをセットする。（毎試合ごとに）
    /// キャッシュにないものはファイルから非同期で読み出したものを代入する.
    /// </summary>
    /// <param name="teamList">Team list.</param>
    public void SetVsCharaTexture(Team[] teamList)
    {
        // Kept for PlayTurn, which looks up cards by team and position.
        this.teamList = teamList;

        foreach (var team in teamList)
        {
            // Team numbers start at 1, so team 2 gives offset 3 and its members use vs sprites 3,
            // 4 and 5.
            var offset = TeamInUnit * ((int)team.no - 1);

            var charaList = ssVsCharaList.Skip(offset).Take(TeamInUnit).ToList();

            LoadCharaTexture(team.cardList, charaList, (ss, t) =>
            {
                ss.SetTextureAtIndex((int)SsSpriteIndex.Character, t, autoDestroy: false);

                ss.SetTextureOfImage(CharaAppearIndex, t);
                ss.SetTextureOfImage(CharaFlashIndex, t);
                ss.SetTextureOfImage(CharaDisappearIndex, t);
            });

            // Teams with only empty slots are left out of the rotation used for team changes.
            if (team.cardList.Any(c => c.cardId != 0))
            {
                validTeamList.Add(team);
            }
        }
    }

    /// <summary>
    /// TypeEffectの文字アイコンを表示する。
    /// </summary>
    /// <param name="typeEffectArray">Type effect array.</param>
    public void ShowBonus(TypeEffect[] typeEffectArray)
    {
        var typeEffectList = typeEffectArray.ToList();

        if (typeEffectList.Any())
        {
            foreach (var typeEffect in typeEffectList)
            {
                SoundManager.Instance.PlaySE(SE.BattlePowerUp, false, 0.0f);

                // effectType 1 shows the match-type sprite right away. Any other value shows the
                // advantage sprite and starts its animation after AdvantageTypeWaitFrame frames.
                // One sound plays per effect, and an empty array does nothing.
                if (typeEffect.effectType == 1)
                {
                    ssMatchType.gameObject.SetActive(true);
                }
                else
                {
                    ssAdvantageType.gameObject.SetActive(true);

                    StartCoroutine(GameUtility.WaitFrame(ssAdvantageType.Play, AdvantageTypeWaitFrame));
                }
            }
        }
    }

    /// <summary>
    /// キャラクタのテクスチャをセットする。（毎ターンごとに）
    /// キャッシュにないものはファイルから非同期で読み出したものを代入する.
    /// </summary>
    /// <param name="cardList">Card list.</param>
    public void SetCountdownCharaTexture(BattleCard[] cardList)
    {
        // Activated so its texture slots can be written; the load callback turns it off again.
        ssChangeTeam.gameObject.SetActive(true);

		// Slots 1 to 3 are emptied before the loads, so none keeps an earlier texture while the
		// loads are pending.
		for (int i = 0; i < MemberInTeam; i++) {
			ssChangeTeam.SetTextureAtIndex (i + 1, null, autoDestroy: false);
		}

        LoadCharaTexture(cardList, ssTurnCharaList, (ss, t) =>
        {
            ss.SetTextureOfImage(TurnCharaIndex, t);
            ss.SetTextureOfImage(TurnCharaHideIndex, t);

            // Pauses each turn character DamageAnimationLength frames after its damage animation
            // starts; Damage jumps the sprite to EventFrameCharaDamaged.
            ss.AddFrameEvent(EventFrameCharaDamaged + DamageAnimationLength, ss.Pause);

            // Slot in ssChangeTeam for this member: member 0 goes to slot 1.
            var i = ssTurnCharaList.IndexOf(ss) + 1;

            ssChangeTeam.SetTextureAtIndex(i, t, autoDestroy: false);

			if (t != null) ssChangeTeam.ShowTextureAtIndex(i);
            
            ssChangeTeam.gameObject.SetActive(false);
        });

        spriteStringHpUp.Init();
        spriteStringHpDown.Init();
        spriteStringDamage.Init();
    }

    /// <summary>
    /// LoadCharaTexture
    /// </summary>
    public void LoadCharaTexture(BattleCard[] cardList, List<SsSprite> charaList, Action<SsSprite, Texture2D> callback)
    {
        // cardList and charaList are paired by position. A card id of 0 clears the character slot
        // and calls back at once with a null texture. Any other id calls back when ResourceManager
        // returns the stand-up illustration.
        for (int i = 0; i < MemberInTeam; i++)
        {
            var card = cardList[i];
            // Declared inside the loop, so each load callback gets its own sprite rather than the
            // last one.
            var ss = charaList[i];

            ss.gameObject.SetActive(true);

            if (card.cardId == 0)
            {
                ss.SetTextureAtIndex((int)SsSpriteIndex.Character, null, autoDestroy: false);
                callback(ss, null);

                continue;
            }

            var master = CardMaster.GetByPK(card.cardId);
            var fileName = master.GetStandUpIllustFileName();

            ResourceManager.Instance.LoadTexture(fileName, t =>
            {
                callback(ss, t);
            });
        }
    }

    /// <summary>
    /// 指定した特性効果の加算分Hpを増やす
    /// </summary>
    /// <param name="typeEffectList">効果がついている特性リスト</param>
    public void AddBonusEffectHp(TypeEffect[] typeEffectList)
    {
        // Must run before SetupHpBar, which passes maxHp to the gauge; UpdateHp clamps Hp to this
        // cap.
        foreach (var typeEffect in typeEffectList)
        {
            maxHp += typeEffect.effectHp;
        }
    }

    /// <summary>
    /// 指定したコンボ効果の加算分Hpを増やす
    /// </summary>
    /// <param name="comboList">効果がついているコンボリスト</param>
    public void AddComboEffectHp(List<global::NetworkModel.Combo> comboList)
    {
        foreach (var combo in comboList)
        {
            maxHp += combo.effectHp;
        }
    }

    /// <summary>
    /// ShowComboText
    /// </summary>
    public void ShowComboText(List<global::NetworkModel.Combo> comboList, Action callback)
    {
        // The text sprite is turned on even when the list is empty, and in that case the callback
        // is called at once.
        ssComboText.gameObject.SetActive(true);

        if (comboList.Any())
        {
            ssComboEffect.gameObject.SetActive(true);
            ssComboEffect.Play();

            showComboCutin();

            // Vs characters are parked, paused, at the stay frame with their renderers off. A
            // coroutine through GameUtility.WaitFrame turns the renderers back on, so the sprites
            // become visible only on a later frame.
            ssVsCharaList.ForEach(ss =>
            {
                ss.ToggleMeshRenderer(false);
                ss.gameObject.SetActive(true);

                ss.AnimFrame = (float)EventFrame.ComboCharaStay;
                ss.Pause();
            });

            StartCoroutine(GameUtility.WaitFrame(() =>
            {
                ssVsCharaList.ForEach(ss =>
                {
                    ss.ToggleMeshRenderer(true);
                });
            }));

            // The enumerator carries the position through the chain: when each combo's text
            // animation finishes, it calls showComboText to move to the next combo.
            var enumerator = comboList.GetEnumerator();

            showComboText(enumerator, callback);
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// For each combo, loads its text image, replays ssComboText and flashes its members; the
    /// text's AnimationFinished calls back in for the next combo. After the last combo, the combo
    /// visuals are cleaned and callback runs.
    /// </summary>
    private void showComboText(IEnumerator<global::NetworkModel.Combo> enumerator, Action callback)
    {
        if (enumerator.MoveNext())
        {
            SoundManager.Instance.PlaySE(SE.BattleShowCombo, false, 0.0f);

            var combo = enumerator.Current;
            var filename = string.Format(ComboTextBaseString, combo.comboId, (int)type);

            ResourceManager.Instance.LoadTexture(filename, t =>
            {
                // The load returns later; if the sprite has been destroyed in the meantime,
                // Unity's null comparison is true and nothing more is done.
                if (ssComboText == null) return;

                ssComboText.SetTextureAtIndex(SsSpriteIndexComboText, t, autoDestroy: false);

                // Cleared before adding, so only one handler advances the chain for each combo.
                ssComboText.AnimationFinished = null;
                ssComboText.AnimationFinished += ss =>
                {
                    showComboText(enumerator, callback);
                };

                GameUtility.Replay(ssComboText);

                flashComboMember(combo.positionList);
            });
        }
        else
        {
            cleanCombo();

            callback();
        }
    }

    /// <summary>
    /// flashComboMember
    /// </summary>
    private void flashComboMember(long[] keys)
    {
        // positionList values are 1-based positions across the whole unit: position 4 flashes vs
        // sprite 3, the first member of team 2.
        foreach (var index in keys)
        {
            var ss = ssVsCharaList[(int)index - 1];

            ss.AddFrameEvent((int)EventFrame.ComboCharaFlashEnd, () =>
            {
                ss.AnimFrame = (float)EventFrame.ComboCharaStay;
                ss.Pause();
            });

            // Replay starts the sprite, and the jump to frame 200 plays the flash up to frame 230.
            // There the added event returns the sprite to frame 195 and pauses it.
            GameUtility.Replay(ss);

            ss.AnimFrame = (float)EventFrame.ComboCharaFlashStart;
        }
    }

    /// <summary>
    /// showComboCutin
    /// </summary>
    private void showComboCutin()
    {
        // The pause event is added only while the cut-in is inactive, so repeated calls while it
        // is shown don't register it again. cleanCombo deactivates the cut-in, so the next combo
        // display adds the event anew.
        ssComboCutin.SetTextureOfImage(ComboLineIndex, conboCutInTexture);

        if (!ssComboCutin.gameObject.activeSelf)
        {
            ssComboCutin.gameObject.SetActive(true);
            ssComboCutin.AddFrameEvent((int)EventFrame.ComboCutinPause, ssComboCutin.Pause);
        }
    }

    /// <summary>
    /// 演出の途中放棄
    /// </summary>
    public void AbortCombo()
    {
        cleanCombo();

        ssComboText.gameObject.SetActive(false);
        ssComboEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// cleanCombo
    /// </summary>
    private void cleanCombo()
    {
        // Stops every coroutine on this Battler, including HP number plays and WaitFrame calls
        // started by other methods.
        StopAllCoroutines();

        ssComboCutin.gameObject.SetActive(false);
        ssComboText.gameObject.SetActive(false);
        ssComboEffect.gameObject.SetActive(false);
        ssVsCharaList.ForEach(ss => ss.gameObject.SetActive(false));
    }

    /// <summary>
    /// HPゲージ初期化
    /// </summary>
    /// <param name="baseHp">HPベース値</param>
    /// <param name="currentHp">バトル後のHP（-1の場合は最大HPを代入する）</param>
    public void SetupHpBar(long baseHp, long currentHp = -1)
    {
        // Bonus and combo HP added earlier are part of the cap passed to the gauge. With currentHp
        // -1 the bar starts full; any other value is clamped to maxHp by UpdateHp.
        maxHp += baseHp;

        gauge.SetUp(type, maxHp);
        UpdateHp(currentHp == -1 ? maxHp : currentHp);

        teamNo.sprite = teamNoSprites[1];
        teamNo.gameObject.SetActive(true);
    }

    /// <summary>
    /// SkipHpAnimation
    /// </summary>
    public void SkipHpAnimation()
    {
        gauge.SkipAnimation();
    }

    /// <summary>
    /// UpdateHp
    /// </summary>
    public void UpdateHp(long currentHp)
    {
        // Only the upper bound is enforced, so Hp can reach zero or below. The number animates
        // from the old Hp (0 on the first call) to the new value, and Hp is assigned last so the
        // animation sees the previous value.
        currentHp = Math.Min(currentHp, maxHp);

        hpImageString.StartNumberAnimation(HpAnimationStep, (int)Hp, (int)currentHp);

        gauge.Animate(currentHp);

        Hp = currentHp;
    }

    /// <summary>
    /// プレイヤーまたはエネミーのターンを再生する
    /// </summary>
    /// <param name="turn">再生したいターンデータ</param>
    /// <param name="callback">終了時に叩き起こしをするコールバック</param>
    public void PlayTurn(Turn turn, Action callback)
    {
        skillActivatedDict = new AutoInitializeDictionary<ActivatedSkillType, List<SkillActivated>>();
        foreach (var skill in turn.skillActivatedList)
        {
            skillActivatedDict[(ActivatedSkillType)skill.effect].Add(skill);
        }

        // The queue runs these steps in order: audience, one step per Damage skill, one
        // WeakenSkill step, one step per skill effect, then the attack. Each step advances with
        // queue.Next from an AnimationFinished handler. The last step doesn't, and the end of the
        // turn is reported through callback from opponent.Damage.
        queue = new TaskQueue();

        queue.Enqueue(() =>
        {
            GameUtility.Replay(ssAudience);

            ssAudience.AnimationFinished += _ =>
            {
                ssAudience.AnimationFinished = null;

                queue.Next();
            };
        });

        if (skillActivatedDict.ContainsKey(ActivatedSkillType.Damage))
        {
			// Each Damage skill lowers this side's Hp by its volume and shows the number. It then
			// plays the second part of the opponent's entry 4 effect, whose end moves the queue
			// on.
			var temporarySkillActivedDict = skillActivatedDict [ActivatedSkillType.Damage];

			foreach (var skill in temporarySkillActivedDict) {

				// Copied per iteration so each step's closure keeps its own volume.
				var volume = skill.effectVolume;
				queue.Enqueue(() =>
					{

	                    UpdateHp(Hp - volume);

	                    spriteStringHpDown.transform.position = hpDownPosition;

	                    StartCoroutine(
	                        spriteStringHpDown.Play(volume, () =>
	                            {
	                                var ssSkillEffectTemp = opponent.ssSkillEffectList[(int)skill.effect];
	                                ssSkillEffectTemp.AnimFrame = (float)EventFrame.SkillDamageActiveStart;
	                                ssSkillEffectTemp.AnimationFinished += _ =>
	                                {
	                                    queue.Next();

	                                    ssSkillEffectTemp.AnimationFinished = null;
	                                };

	                                ssSkillEffectTemp.Play();
	                            })
	                    );
					});


			}
        }

        // One step no matter how many WeakenSkill entries there are; it plays entry 0.
        if (skillActivatedDict.ContainsKey(ActivatedSkillType.WeakenSkill))
        {
            queue.Enqueue(() =>
            {
                var ssSkillEffect = ssSkillEffectList[0];

                ssSkillEffect.AnimationFinished += _ =>
                {
                    queue.Next();

                    ssSkillEffect.AnimationFinished = null;
                };

                GameUtility.Replay(ssSkillEffect);
            });
        }

        foreach (var skillEffect in turn.skillEffectList)
        {
            // The card is looked up now from this side's team, with turn.team and
            // skillEffect.position both 1-based. effectSkill itself runs only when the step is
            // reached.
            var cardId = teamList[turn.team - 1].cardList[skillEffect.position - 1].cardId;
            var cardMaster = CardMaster.GetByPK(cardId);

            queue.Enqueue(() => effectSkill(queue, skillEffect, cardMaster)());
        }

        queue.Enqueue(() =>
        {
            // For HealWhenDamaged, the heal number appears at the opponent's HpUpPosition after
            // the attack animation ends; no Hp value changes here. These handlers run before the
            // attack handler below because they were added first, and clearing AnimationFinished
            // during invocation doesn't stop handlers already in the invoked list.
            if (skillActivatedDict.ContainsKey(ActivatedSkillType.HealWhenDamaged))
            {
                var effects = skillActivatedDict[ActivatedSkillType.HealWhenDamaged];
                foreach (var skill in effects)
                {
                    SoundManager.Instance.PlaySE(SE.Up, false, 0.0f);

                    var ss = opponent.SsSkillEffectList[(int)skill.effect];
                    GameUtility.Replay(ss);

                    var volume = skill.effectVolume;

                    ssAttack.AnimationFinished += (a) =>
                    {
                        spriteStringHpUp.transform.position = opponent.HpUpPosition;
                        StartCoroutine(spriteStringHpUp.Play(volume));
                    };
                }
            }

            if (skillActivatedDict.ContainsKey(ActivatedSkillType.Reflect))
            {
                // Example: reflect volumes of 100 and 50 give one effect and Damage(Hp - 150, 150)
                // on this side once the opponent's reflect effect finishes its second part.
                var reflectVolume = 0L; // ダメージエフェクトは一括表示するので集計を取る
                var effects = skillActivatedDict[ActivatedSkillType.Reflect];
                foreach (var skill in effects)
                {
                    reflectVolume += skill.effectVolume;
                }

                var ssSkillEffect = opponent.SsSkillEffectList[(int)ActivatedSkillType.Reflect];
                ssSkillEffect.AnimFrame = (float)EventFrame.ReflectActivateStart;

                ssSkillEffect.AnimationFinished += (a) =>
                {
                    Damage(Hp - reflectVolume, reflectVolume);
                    ssSkillEffect.AnimationFinished = null;
                };

                ssSkillEffect.Play();
            }

            GameUtility.Replay(ssAttack);

            ssAttack.AnimationFinished += _ =>
            {
                ssAttack.AnimationFinished = null;

                // The outcome comes from turn.afterHp and turn.totalDamage, not from adding up the
                // skills; callback is handed on to the opponent's damage number.
                opponent.Damage(turn.afterHp, turn.totalDamage, callback);
            };

            SoundManager.Instance.PlaySE(SE.BattleAttack, false, 0.0f);
        });

        queue.Start();
    }

    /// <summary>
    /// Skill type 1 uses the leader cut-in and its name image; any other type uses the member
    /// cut-in and the name text. The effect sprite comes from master.Effect. When the cut-in ends,
    /// the effect is replayed and its end advances the queue. A Heal entry with the same type, id
    /// and position adds its volume to Hp, and then ShowConey receives the description.
    /// </summary>
    private Action effectSkill(TaskQueue queue, SkillEffect effectSkill, CardMaster cardMaster)
    {
        var se = SE.BattleShowMemberSkill;

        SsSprite ssSkillCutin;
        SsSprite ssSkillEffect;
        string skillDescription;

        if (effectSkill.skillType == 1)
        {
            se = SE.BattleShowLeaderSkill;

            var master = SkillLeaderMaster.GetByPK(effectSkill.skillId);

            ssSkillCutin = ssLeaderSkillCutin;
            ResourceManager.Instance.LoadTexture(master.GetImageFileName(), t => ssSkillCutin.SetTextureOfImage(SkillLeaderNameIndex, t));

            ssSkillEffect = ssSkillEffectList[(int)master.Effect];
            skillDescription = master.Description;
        }
        else
        {
            var master = SkillMemberMaster.GetByPK(effectSkill.skillId);

            ssSkillCutin = ssMemberSkillCutin;

            ssSkillEffect = ssSkillEffectList[(int)master.Effect];
            memberSkillName.text = master.SkillName;
            skillDescription = master.Description;
        }

        ResourceManager.Instance.LoadTexture(cardMaster.GetStandUpIllustFileName(), t =>
        {
            // The cut-in is activated only once the illustration has loaded.
            ssSkillCutin.gameObject.SetActive(true);

            ssSkillCutin.SetTextureOfImage(SkillCutinCharaIndex, t);
            ssSkillCutin.SetTextureOfImage(SkillCutinShadowIndex, t);
        });

        ssSkillCutin.AnimationFinished += _ =>
        {
            ssSkillCutin.AnimationFinished = null;

            GameUtility.Replay(ssSkillEffect);

            ssSkillEffect.AnimationFinished += __ =>
            {
                ssSkillEffect.AnimationFinished = null;

                queue.Next();
            };

            if (skillActivatedDict.ContainsKey(ActivatedSkillType.Heal))
            {
                // Matched by type, id and position so the heal belongs to this skill; only the
                // first match is applied.
                var match = skillActivatedDict[ActivatedSkillType.Heal].FirstOrDefault(s => s.skillType == effectSkill.skillType && s.skillId == effectSkill.skillId && s.position == effectSkill.position);

                if (match != null)
                {
                    SoundManager.Instance.PlaySE(SE.Up, false, 0.0f);
                    UpdateHp(Hp + match.effectVolume);

                    spriteStringHpUp.transform.position = hpUpPosition;
                    StartCoroutine(spriteStringHpUp.Play(match.effectVolume));
                }
            }

            if (this.ShowConey != null) this.ShowConey(skillDescription);
        };

        // The caller runs this method when the step is dequeued, so the textures and handlers above
        // belong to this skill alone; the returned action plays it.
        return () =>
        {
            GameUtility.Replay(ssSkillCutin);

            SoundManager.Instance.PlaySE(se, false, 0.0f);
        };
    }

    /// <summary>
    /// １ターンのダメージをHPゲージに反映する
    /// </summary>
    /// <param name="afterHp">ダメージ後のHP</param>
    /// <param name="totalDamage">ダメージの合計</param>
    public void Damage(long afterHp, long totalDamage, Action callback = null)
    {
        // Plays the turn characters from EventFrameCharaDamaged; the pause event added in
        // SetCountdownCharaTexture stops them DamageAnimationLength frames later.
        SoundManager.Instance.PlaySE(SE.BattleDamage, false, 0.0f);

        UpdateHp(afterHp);

        foreach (var ssChara in ssTurnCharaList)
        {
            ssChara.AnimFrame = (float)EventFrameCharaDamaged;
            ssChara.Play();
        }

        StartCoroutine(spriteStringDamage.Play(totalDamage, callback));

        // Integer halving: with maxHp 1000, an afterHp of 499 starts the effect and 500 does not.
        if (afterHp < maxHp / 2)
        {
            playBackgroundEffect();
        }
    }

    /// <summary>
    /// playBackgroundEffect
    /// </summary>
    private void playBackgroundEffect()
    {
        // The handler set below is never cleared here, so the burst plays once per Battler and
        // later calls return early.
        if (ssBackgroundEffectBurst.AnimationFinished != null) return;

        ssBackgroundEffectBurst.Play();
        ssBackgroundEffectBurst.AnimationFinished = _ =>
        {
            ssBackgroundEffect.gameObject.SetActive(true);
            ssBackgroundEffect.Play();
        };

        ssShootingStar.ForEach(ss => ss.gameObject.SetActive(true));
    }

    /// <summary>
    /// changeTeam
    /// </summary>
    public void ChangeTeam(Turn turn)
    {
        ssChangeTeam.gameObject.SetActive(true);

        // Team chosen from the turn number through getTeamNum.
        var team = validTeamList[getTeamNum(turn.turnNum)];

        // When the change animation ends, the turn characters are shown again and the team number
        // image is updated. The incoming textures in slots 4 to 6 are copied to slots 1 to 3
        // (cleared for empty cards), so the next change starts from this team. ssChangeTeam is
        // turned off after a WaitFrame.
        ssChangeTeam.AnimationFinished += _ =>
        {
            ssTurnCharaList.ForEach(ss =>
            {
                ss.ToggleMeshRenderer(true);
            });

            ssChangeTeam.AnimationFinished = null;
            ssChangeTeam.ClearFrameEvents();

            StartCoroutine(GameUtility.WaitFrame(() =>
            {
                ssChangeTeam.gameObject.SetActive(false);
            }));

            for (int i = 0; i < MemberInTeam; i++)
            {
                var index = (int)SsSpriteIndex.ChangeTeamOffsetNext + i;
                var base_i = i + 1;

                if (team.cardList[i].cardId != 0)
                {
					var texture = ssChangeTeam.GetTextureAtIndex(index);

					ssChangeTeam.SetTextureAtIndex(base_i, texture, autoDestroy: false);
					ssChangeTeam.ShowTextureAtIndex(base_i);
                }
                else
                {
					ssChangeTeam.SetTextureAtIndex(base_i, null, autoDestroy: false);
                }
            }

            teamNo.sprite = teamNoSprites[team.no];
        };

        setTurnCharaTexture(team);
    }

    /// <summary>
    /// getTeamNum
    /// </summary>
    private int getTeamNum(long turnNum)
    {
        // Each team plays two turns. Turns 1 and 2 give turnId 1, and turns 3 and 4 give turnId 2.
        // With 3 valid teams, turn 5 gives index 2 and turn 7 wraps to 0. An empty validTeamList
        // makes the modulo throw.
        var turnId = ((int)turnNum - 1) / 2 + 1;

        return (turnId - 1) % validTeamList.Count;
    }

    /// <summary>
    /// ターンのキャラクタのテクスチャをセットする。
    /// </summary>
    /// <param name="team">Team.</param>
    /// <param name="isLastState">If set to <c>true</c> is last state.</param>
    private void setTurnCharaTexture(Team team, bool isLastState = false)
    {
        // A separate local queue, not the field, so AbortTurn does not clear it. The loads run
        // first and the replay step runs last.
        TaskQueue queue = new TaskQueue();

        // Collects the per-member texture swaps applied when the change animation starts. The
        // final step's closure reads this variable when it runs, so it includes swaps added by
        // loads that finished before it.
        Action onStartChange = () => { };

        for (int i = 0; i < MemberInTeam; i++)
        {
            var card = team.cardList[i];

            var charaAnim = ssTurnCharaList[i];

            var nextTeamIndex = (int)SsSpriteIndex.ChangeTeamOffsetNext + i; // 次のチーム

            // For an empty slot, the next-team image is cleared now, and the turn character is
            // hidden and cleared when the change starts.
            if (card.cardId == 0)
            {
                onStartChange += () =>
                {
                    charaAnim.ToggleMeshRenderer(false);
                    charaAnim.SetTextureAtIndex((int)SsSpriteIndex.Character, null, autoDestroy: false);
                };
                ssChangeTeam.SetTextureAtIndex(nextTeamIndex, null, autoDestroy: false);
            }
            else
            {
                var master = CardMaster.GetByPK(card.cardId);
                var fileName = master.GetStandUpIllustFileName();

                queue.EnqueueLoadTexture(fileName, t =>
                    {
                        onStartChange += () =>
                        {
                            charaAnim.ToggleMeshRenderer(false);
                            charaAnim.SetTextureAtIndex((int)SsSpriteIndex.Character, t, autoDestroy: false);
                            charaAnim.ShowTextureAtIndex((int)SsSpriteIndex.Character);
                        };
                        
                        ssChangeTeam.SetTextureAtIndex(nextTeamIndex, t, autoDestroy: false);
                        ssChangeTeam.ShowTextureAtIndex(nextTeamIndex);
                    });
            }
        }

        // In the last state the change animation isn't replayed and onStartChange is never
        // invoked; only the ssChangeTeam slots receive the new textures.
        if (!isLastState)
        {
            queue.Enqueue(() =>
            {
                GameUtility.Replay(ssChangeTeam, onStartChange);
            });
        }

        queue.Start();
    }

    /// <summary>
    /// toLastState
    /// </summary>
    public void ToLastState(long afterHp, long turnNum, Turn opponentLastTurn)
    {
        var team = validTeamList[getTeamNum(turnNum)];

        // When this is the opponent's last turn and this side still has HP, heals from that turn
        // are added. For example, afterHp 300 with heals of 50 and 20 becomes 370, which UpdateHp
        // then clamps to maxHp.
        if (afterHp > 0 && turnNum == opponentLastTurn.turnNum)
        {
            afterHp += getSkillEffectedHp(opponentLastTurn); // 計算
        }

        UpdateHp(afterHp);
        gauge.SkipAnimation();

        // Called whatever the HP, unlike in Damage; it still plays only once per Battler.
        playBackgroundEffect();

        setTurnCharaTexture(team, true);
        ssChangeTeam.gameObject.SetActive(false);
    }

    /// <summary>
    /// getSkillEffectedHp
    /// </summary>
    long getSkillEffectedHp(Turn turn)
    {
        // Sums only Heal entries; the result is 0 when there are none.
        long hp = 0;
        foreach (var skillActivated in turn.skillActivatedList)
        {
            if (skillActivated.effect == (long)ActivatedSkillType.Heal) // 回復
            {
                hp += skillActivated.effectVolume;
            }
        }

        return hp;
    }

    /// <summary>
    /// ターンの演出を途中で強制終了します.
    /// </summary>
    public void AbortTurn()
    {
        // Stops the queued steps and all coroutines on this Battler. The objects destroyed below
        // can't be used afterwards, so PlayTurn and Damage no longer work on this Battler after
        // this call.
        queue.Clear();
		StopAllCoroutines ();

        Destroy(ssMemberSkillCutin.gameObject);
        Destroy(ssLeaderSkillCutin.gameObject);

        foreach (var ss in ssSkillEffectList)
        {
            Destroy(ss.gameObject);
        }

        Destroy(ssAttack.gameObject);

        // For HpUp and HpDown only the component is destroyed, while the damage string's whole
        // GameObject is destroyed.
        Destroy(spriteStringHpUp);
        Destroy(spriteStringHpDown);
        Destroy(spriteStringDamage.gameObject);
    }
}
