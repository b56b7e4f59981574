/*
 * Shows the current group of unit members on a sprite and applies their live skills to the other
 * stage systems. Initialize stores the stage data, splits the flat member list into equal groups
 * and loads the current group's textures. ChangeGroup later cycles to the next group with a fade.
 * ApplySkill rolls a member's invoke chance, sends the effect to the note, score, HP or
 * extra-point manager, then plays the matching effect animation and voice. The current group index
 * is shared by the texture setup, the member lookup and the two base-score properties.
 */
using Donuts.Common;
using Random = UnityEngine.Random;
using Donuts.OverlayWindow;
using Donuts.Sound;
using UnityEngine;
using CommonData = NetworkModel.ResLiveStageStart;

public class LiveStageUnitManager : MonoBehaviour
{
    // Indexの直接入力は良くない
    const int BaseIndex = 1;
    /// <summary>
    /// Base and face textures for member i go to slots BaseIndex + i and FaceIndex + i, so with
    /// these values three members fit before the base slots reach the face slots.
    /// </summary>
    const int FaceIndex = 4;

    const float FadeTime = 0.3f;

    [SerializeField]
    SsSprite anime;

    [SerializeField]
    SsSprite effect;

    [SerializeField]
    ScoreManager scoreManager;

    [SerializeField]
    HPManager hpManager;

    [SerializeField]
    SistersTimeManager sistersTimeManager;

    // スキル表示用
    [SerializeField]
    SsSprite skillBG;
    
    [SerializeField]
    SsSprite skillEffect;
    
    [SerializeField]
    SsAnimation[] skillBGDatas;

    [SerializeField]
    SsAnimation[] skillEffectDatas;

    /// <summary>
    /// Index into data.groupList; SetInitialGroup may preset it, and Initialize wraps it into
    /// range.
    /// </summary>
    int currentGroup;

    CommonData data;
    NoteManager noteManager;

    int groupCount;
    int groupMemberCount;

    public int NowBaseScore
    {
        get
        {
            // Truncated to int, and it follows the group chosen by ChangeGroup.
            return (int)data.groupList[currentGroup].normalTimeValue;
        }
    }

    public int NowExBaseScore
    {
        get
        {
            return (int)data.groupList[currentGroup].sistersTimeValue;
        }
    }

    public void Initialize(CommonData data, NoteManager noteManager)
    {
        this.data = data;
        this.noteManager = noteManager;

        this.groupCount = data.groupList.Length;
        // Integer division, and members are read group by group, e.g. 9 members over 3 groups
        // gives 3 per group; a remainder is never shown.
        this.groupMemberCount = data.unitMemberList.Length / groupCount;
        // Wraps a value set earlier by SetInitialGroup, e.g. 4 with 3 groups becomes 1.
        this.currentGroup %= groupCount;

        this.setTexture();

        this.effect.SetHideOnFinished();
        this.skillBG.SetHideOnFinished();
        this.skillEffect.SetHideOnFinished();
    }

    public void ChangeGroup()
    {
        // Advances and wraps, e.g. group 2 of 3 goes back to 0.
        this.currentGroup = ++this.currentGroup % groupCount;

        GameUtility.SimpleReplay(this.effect);
        this.anime.Fade(FadeTime, 0, -1);

        // Textures are swapped only after the fade-out has run for FadeTime, so the members change
        // while the sprite is transparent, and then it fades back in.
        this.StartCoroutine(GameUtility.WaitSeconds(delegate
        {
            this.setTexture();
            this.anime.Fade(FadeTime, 1, -1);
        }, FadeTime));
    }

    /// <summary>
    /// Only stores the index; textures follow on the next Initialize or ChangeGroup.
    /// </summary>
    public void SetInitialGroup(int i)
    {
        this.currentGroup = i;
    }

    private void setTexture()
    {
        for (int i = 0; i < this.groupMemberCount; ++i)
        {
            var member = this.getMember(i);
            this.anime.SetTextureAtIndex(BaseIndex + i, member.BaseTexture);
            this.anime.SetTextureAtIndex(FaceIndex + i, member.FaceTexture);
        }
    }

    private NetworkModel.UnitMember getMember(int index)
    {
        // Flat index group * size + slot, e.g. group 2, slot 1 with 3 per group reads element 7.
        return this.data.unitMemberList[currentGroup * this.groupMemberCount + index];
    }

    public void ApplySkill(int index)
    {
        var member = this.getMember(index);
        // Members without master data have no skill to roll.
        if (member.Master == null)
        {
            return;
        }

        var skillData = member.Master.LiveSkillMemberMaster;
        // Range(0, 100) with ints yields 0 to 99, so InvokeRate is a percent chance: 30 fires on
        // 30 rolls in 100, and 100 or more always fires.
        if (Random.Range(0, 100) >= skillData.InvokeRate)
        {
            return;
        }

        switch ((SkillType)skillData.Type)
        {
            case SkillType.AddEvaluation:
                // SkillEvaluationは5秒単位で3. 000000の感じなのでミリ秒含めて変換
                noteManager.SetAddEvaluationTime(SoundManager.Instance.Time + skillData.Effect / 1000f);
                break;

            case SkillType.AddScorePoint:
                scoreManager.AddScore(skillData.Effect);
                break;

            case SkillType.AddLifePoint:
                hpManager.AddHP(skillData.Effect);
                break;

            case SkillType.AddExtraPoint:
                sistersTimeManager.AddPoint(skillData.Effect);
                break;

            // Unknown skill types leave without animation or voice.
            default:
                return;
        }

        // Effect and background animations are indexed directly by the numeric skill type.
        skillEffect.Animation = skillEffectDatas[skillData.Type];
        GameUtility.SimpleReplay(skillEffect);

        // The background animation depends on a player option; the effect and the voice play
        // either way.
        if (Player.Instance.Option.LiveStage.SkillEffect)
        {
            skillBG.Animation = skillBGDatas[skillData.Type];
                    
            // The member's face goes onto the background's obj part inside the replay callback.
            GameUtility.Replay(skillBG, delegate
            {
                skillBG.SetTextureAtName("obj", member.FaceTexture);
            });
        }

        // The character id is zero-padded to three digits, e.g. 7 becomes 007.
        SoundManager.Instance.PlayVoice("vo_general_" + member.CharaId.ToString("000") + "_002_001");
    }
}
