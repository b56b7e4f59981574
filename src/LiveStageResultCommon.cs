/*
 * Fills the song summary of the result screen. The jacket and leader illustration load through the
 * shared task queue. Difficulty and rank pick sprites by index, so both sprite arrays must follow
 * those value orders. onFinish is not used here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LiveStageResultCommon : LiveStageResultPart
{
    [SerializeField]
    private RawImage jacket;
    [SerializeField]
    private Image difficulty;
    [SerializeField]
    private Text songName;
    [SerializeField]
    private Image clear;
    [SerializeField]
    private Sprite[] difficultySprites;
    [SerializeField]
    private FrameTween rankBase;
    [SerializeField]
    private Image rank;
    [SerializeField]
    private GameObject newRecord;
    [SerializeField]
    private Sprite[] rankSprites;
    [SerializeField]
    private RawImage chara;

    public override void Initialize(LiveStageResultManager.Data data, Action onFinish)
    {
        // The texture is assigned later, in the callback, when the queue loads it.
        data.Task.EnqueueLoadTexture(data.Chart.GetJacketName(), tex => jacket.texture = tex);
        difficulty.sprite = difficultySprites[data.Chart.Master.Difficulty];
        songName.text = data.Chart.MusicMaster.MusicName;
        rank.sprite = rankSprites[(int)data.ScoreManager.NowRank];
        rankBase.OnShowFinish.AddListener(() => SoundManager.Instance.PlaySE(SE.LevelUp));

        // The new record badge is hidden only when the stored high score is at least the current
        // score; otherwise it keeps its scene state.
        if (data.HiScore >= data.ScoreManager.NowScore.Value)
            newRecord.SetActive(false);

        data.Task.EnqueueLoadTexture(data.Leader.Master.GetStandUpIllustFileName(), tex => chara.texture = tex);
    }
}
