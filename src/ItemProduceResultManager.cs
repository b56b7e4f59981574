/*
 * Plays the result scene after items are used on a card. Start reads the load parameter, queues
 * the card and item textures, chooses the card's comment and wires the events. The base class then
 * calls startAnimation once loading is done. The card animation pauses at one frame, and at a
 * later frame it starts the gauge bar. The gauge and its effects then lead to the type-change and
 * skill-get effects and finally to the comment. A tap after loading ends the scene and goes back.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Utility;
using Donuts.Tween;
using NetworkModel;

public class ItemProduceResultManager : AnimationSceneBase
{
    //フレームイベント
    public enum EventFrame
    {
        /// <summary>
        /// The card animation pauses at this frame until the last gauge finishes and resumes it.
        /// </summary>
        CardPause = 12,
        /// <summary>
        /// Frame at which the target gauge bar starts to fill.
        /// </summary>
        ItemAppear = 36,
    }

    //SSスプライトインデックス
    private enum SsSpriteIndex
    {
        Card = 2,
        Item = 3,
    }

    [SerializeField]
    private ItemProduceResultPotentialGauge gauge;

    [SerializeField]
    private SsSprite ssCard;

    [SerializeField]
    private SsSprite ssTypeChange;
    [SerializeField]
    private SsSprite ssSkillGet;

    [SerializeField]
    private SsSprite ssComment;

    [SerializeField]
    private Text comment;

    ResItemProduceResult res;

    CardMaster master;

    public float AddPotential
    {
        get
        {
            return res.addPotential;
        }
    }
    #region AnimationSceneBase

    protected override Background background
    {
        get { return Background.Lesson; }
    }

    #endregion

    //======================================================================================================
    private void Start()
    {
        //リソース
        var param = SceneManager.Instance.LoadParameter as ItemProduceResultLoadParameter;
        res = param.Response;
        master = param.Master;
        // Only the first returned potential matters. Its index in the player's cached list,
        // already updated by the item screen, picks which gauge is the target.
        Potential after = res.userCardPotential.potentialList[0];
        long potentialGroup = res.userCardPotential.potentialGroup;
        UserCardPotential userCardPotential = Player.Instance.GetUserCardPotentialByGroup(potentialGroup);
        int targetIndex = userCardPotential.PotentialList.FindIndex(p => p.cardTypeId == after.cardTypeId);

        initTask.EnqueueLoadTexture(master.GetCardFileName(), t =>
        {
            ssCard.SetTextureAtIndex((int)SsSpriteIndex.Card, t);
        });

        var messageList = master.CardMessageMasterList;
        CardMessageIndex index = CardMessageIndex.ItemProduce;
        // The skill-get message takes precedence over the type-change one when both flags are set;
        // otherwise the generic item-produce message is used.
        if (res.getSkill)
        {
            index = CardMessageIndex.SkillGet;
        }
        else if (res.changeType)
        {
            index = CardMessageIndex.TypeChange;
        }
        comment.text = messageList[(int)index].Message;

        string fileName = ItemMaster.GetFileName(res.userItem.itemId);
        initTask.EnqueueLoadTexture(fileName, t =>
        {
            ssCard.SetTextureAtIndex((int)SsSpriteIndex.Item, t,false);
        });

        gauge.Initialize(initTask, userCardPotential, targetIndex);

        //個性変更演出
        if (res.changeType)
        {
            // This is the frame at which the bar passes the type-change mark. For example,
            // TypePotential 30, SkillPotential 100 and EndFrame 60 give frame 18.
            var typeMarkFrame = ((float)master.TypePotential / master.SkillPotential) * gauge.Target.EndFrame;

            gauge.Target.AddFrameEvent((int)typeMarkFrame, () =>
            {
                ssTypeChange.gameObject.SetActive(true);
                gauge.PlayLightHalf(targetIndex);
                SoundManager.Instance.PlaySE(SE.ItemProduceGetSkill);
            });
        }

        // If the type-change effect is active and still playing, the skill effect waits for it to
        // finish. Otherwise the gauge's own end triggers the skill effect.
        if (res.getSkill)
        {
            ssTypeChange.AnimationFinished += _ =>
            {
                playGetSkill(targetIndex);
            };

            gauge.Target.AnimationFinished += _ =>
            {
                if (!ssTypeChange.gameObject.activeSelf || !ssTypeChange.IsPlaying())
                {
                    playGetSkill(targetIndex);
                }
            };
        }

        //Start
        startTask(startAnimation);
    }

    /// <summary>
    /// Runs after the init queue has loaded; the frame events are added once playback has begun.
    /// </summary>
    void startAnimation()
    {
        ssCard.Play();
        gauge.Play();

        SoundManager.Instance.PlaySE(SE.ItemProduce);

        ssCard.AddFrameEvent((int)EventFrame.CardPause, () => { ssCard.Pause(); });
        ssCard.AddFrameEvent((int)EventFrame.ItemAppear, () => { gauge.PlayGauge(); });
    }

    /// <summary>
    /// The comment text appears only after the comment balloon animation finishes.
    /// </summary>
    public void ShowComment()
    {
        ssComment.gameObject.SetActive(true);
        ssComment.AnimationFinished += _ =>
        {
            comment.gameObject.SetActive(true);
        };
    }

    void playGetSkill(int targetIndex)
    {
        ssSkillGet.gameObject.SetActive(true);
        gauge.PlayLightMax(targetIndex);
        SoundManager.Instance.PlaySE(SE.ItemProduceGetSkill);
    }

    protected override void Update()
    {
        base.Update();

        // Any click or tap counts, but only once loading has finished.
        if (Input.GetMouseButtonDown(0))
        {
            if (DidFinishLoad)
            {
                SoundManager.Instance.PlaySE(SE.ButtonTap, true);
                finish();
            }
        }
    }

    /// <summary>
    /// Returns to the selection screen, because the item screen set the back parameter before
    /// loading this scene.
    /// </summary>
    protected override void onFinish()
    {
        SceneManager.Instance.Back();
    }
}
