/*
 * Animates one potential gauge per entry in the card's potential group. Each gauge appears in
 * sequence, and the last one resumes the paused card animation. Initialize picks the target bar
 * and queues four textures per gauge through SpriteSet. Play shows gauge 0. Each earlier gauge, at
 * a fixed frame, reveals the next gauge and its marks. Each gauge's frame, once it finishes, shows
 * its bar at the current value. The target bar alone is rewound by the added amount, so playing it
 * fills from the old value to the new one.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Donuts;
using Donuts.Extension;
using Donuts.Utility;
using Donuts.Tween;
using NetworkModel;

public class ItemProduceResultPotentialGauge : MonoBehaviour
{
    const int GaugeWaitFrame = 5;

    /// <summary>
    /// Mark offsets are scaled against this width.
    /// </summary>
    const int GaugeWidth = 400; //全ゲージ共通

    [SerializeField]
    private ItemProduceResultManager manager;

    [SerializeField]
    private SsSprite ssCard;

    [SerializeField]
    private List<SsSprite> ssGauge;

    [SerializeField]
    private List<SsSprite> ssGaugeBar;

    [SerializeField]
    private List<SsSprite> ssTypeChangeMark;

    [SerializeField]
    private List<SsSprite> ssSkillGetMark;

    [SerializeField]
    private List<SsSprite> ssLightHalf;

    [SerializeField]
    private List<SsSprite> ssLightMax;

    UserCardPotential userCardPotential;

    List<SpriteSet> spriteList = new List<SpriteSet>();

    /// <summary>
    /// The bar that is animated by PlayGauge and whose end the manager listens to.
    /// </summary>
    public SsSprite Target { get; private set; }

    public void Initialize(TaskQueue queue, UserCardPotential userCardPotential,int targetIndex)
    {
        this.userCardPotential = userCardPotential;
        this.Target = ssGaugeBar[targetIndex];

        var potentialList = userCardPotential.PotentialList;

        //初期化
        for (int i = 0; i < potentialList.Count; i++)
        {
            CardMaster cardMaster = userCardPotential.Master(potentialList[i].cardTypeId);

            spriteList.Add(new SpriteSet(queue, cardMaster.CardTypeId));

            // The last gauge resumes the card. If the card has not yet reached its pause frame,
            // another event at that frame plays it again; otherwise the card is resumed directly.
            if (potentialList[i] == potentialList.Last())
            {
                //カードが先、ゲージは後、ゲージのアニメーションA→B→Cは順で行われるので上記の設定でいいはず
                ssGauge[i].AnimationFinished += _ =>
                {
                    if (ssCard.IsPlaying())
                    {
                        var frame = ItemProduceResultManager.EventFrame.CardPause;
                        ssCard.AddFrameEvent((int)frame, () => { ssCard.Play(); });
                    }
                    else
                    {
                        ssCard.Play();
                    }
                };
            }
            else
            {
                // The index is copied so each frame event reveals the gauge after its own.
                int index = i + 1;
                ssGauge[i].AddFrameEvent(GaugeWaitFrame, () =>
                {
                    setGaugeTexture(index);
                    setMark(index);
                });

            }
        }
    }

    /// <summary>
    /// The type-change mark is shown only when the master has a nonzero TypePotential, while the
    /// skill mark is always shown. The textures come from the SpriteSet loaded for that index.
    /// </summary>
    void setMark(int index)
    {
        var potential = userCardPotential.PotentialList[index];
        var master = userCardPotential.Master(potential.cardTypeId);

        if (master.TypePotential != 0)
        {
            //個性上昇系
            //個性変更は予め配置
            var pos = ((float)master.TypePotential / master.SkillPotential) * GaugeWidth;
            ssTypeChangeMark[index].transform.AddLocalPositionX(pos);
            ssTypeChangeMark[index].gameObject.SetActive(true);
            ssTypeChangeMark[index].SetTextureAtIndex(1, spriteList[index].TypeMark);
        }
        ssSkillGetMark[index].gameObject.SetActive(true);
        ssSkillGetMark[index].SetTextureAtIndex(1, spriteList[index].SkillMark);
    }

    void setGaugeTexture(int index)
    {
        ssGauge[index].gameObject.SetActive(true);
        ssGauge[index].SetTextureAtIndex(1, spriteList[index].Frame);
        // The bar appears only after its frame animation ends.
        ssGauge[index].AnimationFinished += _ =>
        {
            //バーはフレームを合わせないと描画とずれる
            ssGaugeBar[index].gameObject.SetActive(true);
            ssGaugeBar[index].SetTextureAtIndex(1, spriteList[index].Gauge);
            setGaugeFrame(index);
        };
    }

    //ゲージのフレームは現在値
    void setGaugeFrame(int index)
    {
        Potential potential = userCardPotential.PotentialList[index];
        CardMaster master = userCardPotential.Master(potential.cardTypeId);

        // The fraction of the skill potential is mapped onto the bar's frame range. For example,
        // 80 out of 100 with EndFrame 60 gives frame 48.
        float frame = (float)potential.potential / master.SkillPotential;
        ssGaugeBar[index].AnimFrame = frame * ssGaugeBar[index].EndFrame;

        if (ssGaugeBar[index] == Target)
        {
            float afterFrame = Target.AnimFrame;
            // Continuing the example with AddPotential 30, the start frame becomes (0.8 - 0.3) *
            // 60 = 30, clamped to at least 0. EndFrame becomes 48, so playback stops at the new
            // value.
            frame -= (float)manager.AddPotential / master.SkillPotential;
            Target.AnimFrame = Mathf.Max(0,frame * Target.EndFrame);
            Target.EndFrame = afterFrame;//修正した値を維持
            Target.AnimationFinished += _ =>
            {
                manager.ShowComment();
            };
        }
    }

    /// <summary>
    /// The first gauge starts the chain that the frame events set up in Initialize.
    /// </summary>
    public void Play()
    {
        setMark(0);
        setGaugeTexture(0);
    }

    public void PlayGauge()
    {
        Target.Play();
    }

    public void PlayLightHalf(int index)
    {
        ssLightHalf[index].gameObject.SetActive(true);
    }

    public void PlayLightMax(int index)
    {
        ssLightMax[index].gameObject.SetActive(true);
    }


    /// <summary>
    /// Holds the four textures for one card type. Each property stays null until its queued load
    /// has run.
    /// </summary>
    public class SpriteSet
    {
        const string FrameFileNameBase = "pot_gauge_{0}00_{1:D2}.png";

        const string GaugeFileNameBase = "pot_gauge_{0}01.png";

        const string TypeMarkFileNameBase = "point_{0}01.png";

        const string SkillMarkFileNameBase = "point_{0}02.png";

        public Texture Frame { get; private set; }

        public Texture Gauge { get; private set; }

        public Texture TypeMark { get; private set; }

        public Texture SkillMark { get; private set; }

        public SpriteSet(TaskQueue queue, int cardTypeId)
        {
            string colorName = CardTypeMaster.GetColorName(cardTypeId);

            // The frame file uses suffix 02 when cardTypeId is above 5 and 01 otherwise; the other
            // names vary only by color.
            string frameFileName = string.Format(FrameFileNameBase, colorName, cardTypeId > 5 ? 2 : 1);
            string gaugeFileName = string.Format(GaugeFileNameBase, colorName);
            string typeFileName = string.Format(TypeMarkFileNameBase, colorName);
            string skillFileName = string.Format(SkillMarkFileNameBase, colorName);

            queue.EnqueueLoadTexture(frameFileName, t =>
            {
                Frame = t;
            });

            queue.EnqueueLoadTexture(gaugeFileName, t => {
                Gauge = t;
            });

            queue.EnqueueLoadTexture(typeFileName, t =>
            {
                TypeMark = t;
            });

            queue.EnqueueLoadTexture(skillFileName, t =>
            {
                SkillMark = t;
            });
        }
    }
}
