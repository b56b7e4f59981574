/*
 * Plays the special lesson result animation. It puts the source card's image and the resulting
 * card's image into two fixed texture slots of one sprite animation. It clears a range of other
 * slots, and sets up extra star animations that begin at set frames of the main animation. The
 * texture loads and this setup run on the initial task queue, and the animation and a sound start
 * only once that queue finishes. The scene ends either when the animation finishes or when the
 * player taps after playback has begun, and ending the scene goes back to the previous one.
 */
using Donuts;
using Donuts.Common;
using NetworkModel;
using System.Collections.Generic;
using UnityEngine;

public class SpecialLessonResultManager : AnimationSceneBase
{
    private enum SsSpriteIndex
    {
        /// <summary>教育カード</summary>
        BaseCard = 32,
        /// <summary>獲得カード</summary>
        ResultCard = 34,
    }

    //教育カード、獲得カード以外の星を除外するための値
    [SerializeField]
    private int ssIndexStartUnnecessaryStars;
    /// <summary>
    /// End of the slot range to clear. It is inclusive, because the loop below uses &lt;=.
    /// </summary>
    [SerializeField]
    private int ssIndexEndUnnecessaryStars;

    [SerializeField]
    private SsSprite ssSpecialLesson = null;
    [SerializeField]
    private List<SsSprite> ssStarList;
    [SerializeField]
    private List<int> starWaitFrameList;
    [SerializeField]
    private List<Vector3> starPositionList;
    [SerializeField]
    private List<float> starRotationList;
    [SerializeField]
    private List<float> starScaleList;

    /// <summary>
    /// Becomes true only once playback starts, so taps during loading are ignored.
    /// </summary>
    private bool isFirst = false;
    protected override Background background { get { return Background.None; } }
    // Use this for initialization
    void Start()
    {
        // The load parameter is expected to be a SpecialLessonResultLoadParameter, because both of
        // its cards are read without a null check.
        var param = SceneManager.Instance.LoadParameter as SpecialLessonResultLoadParameter;

        initTask.EnqueueLoadTexture(param.BaseCard.GetCardFileName(), texture =>
        {
            ssSpecialLesson.SetTextureAtIndex((int) SsSpriteIndex.BaseCard, texture);
        });

        //獲得したナレーカード
        initTask.EnqueueLoadTexture(param.ResultCard.Master.GetCardFileName(), texture =>
        {
            ssSpecialLesson.SetTextureAtIndex((int) SsSpriteIndex.ResultCard, texture, true);
        });

        // This step clears the slots and places the stars, then calls initTask.Next() itself to
        // continue the queue.
        initTask.Enqueue(() =>
        {
            // 特訓完了以外のテクスチャを空にする
            for (int i = ssIndexStartUnnecessaryStars; i <= ssIndexEndUnnecessaryStars; i++)
            {
                ssSpecialLesson.SetTextureAtIndex(i, null);
            }

            // 星のssの調整と再生
            for (int i = 0; i < ssStarList.Count; i++)
            {
                // Each star is matched by index with a frame, a position, a rotation and a scale
                // entry, so every list needs at least as many entries as ssStarList.
                ssSpecialLesson.AddFrameEvent(starWaitFrameList[i], ssStarList[i].Play);
                var trans = ssStarList[i].transform;
                var position = starPositionList[i];
                var scale = starScaleList[i];
                // Only half of each configured offset and rotation is applied. For example, a
                // position entry of (40, 20) moves the star by (20, 10).
                trans.AddLocalPosition(position.x / 2f, position.y / 2f, 0f);
                trans.AddEulerAnglesZ(starRotationList[i] / 2f);
                trans.SetLocalScale(scale);
            }

            initTask.Next();
        });

        // SsSpriteのアニメーション再生終了時に呼ばれるイベント登録
        ssSpecialLesson.AnimationFinished += (_) =>
        {
            finish();
        };

        // アニメーションの開始処理
        startTask(() =>
        {
            BackgroundManager.Instance.DeactivateBackground();
            ssSpecialLesson.Play();
            SoundManager.Instance.PlaySE(SE.SpecialLesson);
            isFirst = true;
        });
    }

    protected override void Update()
    {
        base.Update();

        // A tap ends the scene early, through the same finish() that the end of the animation
        // calls.
        if(Input.GetMouseButtonDown(0) && isFirst == true)
        {
            SoundManager.Instance.PlaySE(SE.ButtonTap, true);
            finish();
        }
    }

    protected override void onFinish()
    {
        SceneManager.Instance.Back();
    }
}
