/*
 * Fills the battle result score panel. The main unit leader's stand-up illustration is queued for
 * loading, and the event point, experience and money values from the response are written into
 * styled number strings. The win or lose mark is picked from the result. The matching sound plays
 * when the mark's tween finishes. Show starts only the tweens whose objects are active.
 */
using Donuts;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
public class LiveBattleResultScore : MonoBehaviour
{
    [SerializeField]
    private RawImage chara;
    [SerializeField]
    private FrameTween resultMarkTween;
    [SerializeField]
    private FrameTween[] animations;
    [SerializeField]
    private Image resultMark;
    [SerializeField]
    private ImageString getEventPoint;
    [SerializeField]
    private ImageString numEventPoint;
    [SerializeField]
    private ImageString getExp;
    [SerializeField]
    private ImageString getMoney;
    [SerializeField]
    private Sprite[] resultImages;
    public void Initialize(TaskQueue task, ResLiveBattleResult res, LiveBattleManager.Result result)
    {
        var cardMaster = Donuts.Common.SingletonBase<Player>.Instance.GetMainUnit().GetLeader().Master;
        task.EnqueueLoadTexture(cardMaster.GetStandUpIllustFileName(), delegate (Texture2D tex)
        {
            chara.texture = tex;
        });
        var all = new ImageString[3] { getEventPoint, getExp, getMoney };
        foreach (var image in all)
        {
            image.Initialize(ImageString.Type.LiveStageScoreBlue);
        }
        getEventPoint.SetText(res.liveBattleEventResult.getUserEventPoint);
        numEventPoint.SetText(res.liveBattleEventResult.userEventPoint);
        getExp.SetText(res.getExp);
        getMoney.SetText(res.getMoney);
        // The result value is shifted down by one to index the sprites: a result of 1 picks
        // resultImages[0], and 2 picks resultImages[1]. SetNativeSize then gives the mark that
        // sprite's own size.
        resultMark.sprite = resultImages[(int)(result - 1)];
        resultMark.SetNativeSize();
        resultMarkTween.OnShowFinish.AddListener(delegate
        {
            var se = result == LiveBattleManager.Result.Win ? SE.BattleWin : SE.BattleLose;
            SoundManager.Instance.PlaySE(se);
        });
    }
    public void Show()
    {
        animations.ForEach(delegate (FrameTween t)
        {
            // Tweens on inactive objects are skipped rather than started.
            if (t.gameObject.activeSelf)
            {
                t.StartTween();
            }
        });
    }
}
