/*
 * Fills the score part of the battle result from the battle response: the win or lose mark, the
 * straight-win count, the site color, icon and name, and the event point counters. Initialize sets
 * all of these at once and hooks two tweens. numberUpdateStartTween starts the counters, and
 * resultMarkTween plays the win or lose sound and then calls onFinish, which the caller uses to
 * show its tap prompt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class JackBattleResultScore : TweenAnimationResultPart
{
    /// <summary>
    /// Values are cast from the response's winOrLose field: 0 None, 1 Win, 2 Lose. The same number
    /// indexes resultMarkSprites, so that array needs an entry for each value received.
    /// </summary>
    enum ResultType
    {
        None,
        Win,
        Lose
    }

    [SerializeField]
    FrameTween numberUpdateStartTween;

    [SerializeField]
    FrameTween resultMarkTween;

    [SerializeField]
    ImageString getEventPoint;

    [SerializeField]
    ImageString totalEventPoint;

    [SerializeField]
    Sprite[] resultMarkSprites;

    [SerializeField]
    Image resultMarkImage;

    [SerializeField]
    Text straightWins;

    [SerializeField]
    Sprite[] siteColors;

    [SerializeField]
    Sprite[] siteIcons;

    [SerializeField]
    Image siteColorImage;

    [SerializeField]
    Image siteIconImage;

    [SerializeField]
    Text siteName;

    public void Initialize(NetworkModel.ResJackBattleUserResult result, Action onFinish)
    {
        getEventPoint.Initialize(ImageString.Type.LiveStageScoreBlue);
        totalEventPoint.Initialize(ImageString.Type.LiveStageScoreBlue);
        getEventPoint.SetText(0);
        totalEventPoint.SetText(0);

        var siteMaster = JackSiteMaster.GetByPK(result.siteId);
        setResultMark(result, (JackMapSite.Type)siteMaster.Type);
        // teamId indexes siteColors and siteIcons directly, so both arrays need an entry for every
        // team id.
        siteColorImage.sprite = siteColors[result.teamId];
        siteIconImage.sprite = siteIcons[result.teamId];
        siteName.text = siteMaster.Name;

        numberUpdateStartTween.OnShowFinish.AddListener(() =>
        {
            getEventPoint.StartNumberAnimation(20, 0, (int)result.getEventPoint);
            totalEventPoint.StartNumberAnimation(20, 0, (int)result.numEventPoint);
        });

        // UnityEvent listeners run in registration order, so the sound listener added in
        // setResultMark plays before onFinish is called.
        resultMarkTween.OnShowFinish.AddListener(() => onFinish());
    }

    void setResultMark(NetworkModel.ResJackBattleUserResult result, JackMapSite.Type type)
    {
        var resultType = (ResultType)result.battle.result.winOrLose;
        resultMarkImage.sprite = resultMarkSprites[result.battle.result.winOrLose];
        resultMarkImage.SetNativeSize();

        straightWins.text = result.straightWins.ToString();
        // The straight-win panel is shown only for a win at a Normal site.
        var isVisible = type == JackMapSite.Type.Normal && resultType == ResultType.Win;
        straightWins.transform.parent.gameObject.SetActive(isVisible);

        resultMarkTween.OnShowFinish.AddListener(() =>
        {
            var sound = resultType == ResultType.Win ? SE.BattleWin : SE.BattleLose;
            SoundManager.Instance.PlaySE(sound);
        });
    }
}
