/*
 * Plays the darkening transition behind the area list on a single SsSprite animation. Show rewinds
 * the animation to frame 0, drops frame events from earlier use, fires the caller's callback at
 * frame 30, and hides the title part and the mesh for the first frame. ChangeBackground loads a
 * texture asynchronously and picks its branch by the frame the animation is on when loading
 * finishes. Before frame 50 it puts the new texture in both slots and plays. Otherwise it moves
 * the current dark background into the before slot and replays frames 50 to 60.
 */
using System;
using UnityEngine;

/// <summary>
/// 背景の暗転アニメーション
/// </summary>
public class AreaBGAnimation : MonoBehaviour
{
    /// <summary>アニメ前背景のインデックス</summary>
    private const int BeforeIndex = 1;
    /// <summary>アニメ後背景のインデックス</summary>
    private const int AfterIndex = 2;
    /// <summary>シーンタイトルのインデックス</summary>
    private const int TitleIndex = 5;

    /// <summary>一覧表示終了フレーム</summary>
    private const int ShowFinishFrame = 30;
    /// <summary>アニメ前(明) の終了フレーム</summary>
    private const int BeforeFrame = 50;
    /// <summary>アニメ後(暗) の終了フレーム</summary>
    private const int AfterFrame = 60;

    /// <summary>
    /// The single animation both methods drive. Its texture slots 1 and 2 hold the backgrounds
    /// before and after darkening.
    /// </summary>
    [SerializeField]
    private SsSprite anime;

    /// <summary>
    /// 最初に一覧表示時
    /// </summary>
    /// <param name="onFinish">一覧表示時の終了時コールバック</param>
    public void Show(Action onFinish)
    {
        //前シーンからのデータは全て破棄
        anime.PlayAtStart = false;
        // The object is reused for each list, so the frame is rewound and old callbacks are
        // cleared before the new one is added.
        anime.AnimFrame = 0;
        anime.ClearFrameEvents();

        // 表示終了時にコールバック
        anime.AddFrameEvent(ShowFinishFrame, onFinish);
        // The object is activated only after the events are set up, so the callback for frame 30
        // is already registered when playback starts.
        gameObject.SetActive(true);

        // 最初にシーンタイトルが一瞬見えてしまうのでここで非表示。
        anime.GetPart(TitleIndex).ForceShow(false);

        //アニメの0フレーム目で背景の表示が切り替わるので
        //0フレーム目がきれいに描画されるまでは非表示にしておく
        MeshRenderer mesh = anime.GetComponent<MeshRenderer>();
        // The mesh is hidden for one frame, so the frame where the background switches is not
        // drawn half-updated.
        mesh.enabled = false;
        StartCoroutine(GameUtility.WaitFrame(
            () => { mesh.enabled = true; },
            1));
    }

    /// <summary>
    /// 背景差し替え時のアニメーションを表示
    /// </summary>
    /// <param name="fileName">次シーンの背景</param>
    public void ChangeBackground(string fileName)
    {
        // The branch is chosen when the texture arrives, not when this method is called, so the
        // frame it checks may have moved on since the call.
        Donuts.Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(fileName, tex =>
        {
            //アニメ前なら、2枚とも新しい背景を設定して再生
            if (anime.AnimFrame < BeforeFrame)
            {
                anime.SetTextureAtIndex(BeforeIndex, tex);
                anime.SetTextureAtIndex(AfterIndex, tex);
                anime.Play();
            }
            //すでに暗転してるなら、背景を補充して地点に跳ぶ
            else
            {
                // For example, at frame 55 the previous dark background becomes the before image,
                // the new texture becomes the after image, and playback runs from 50 to 60, so the
                // change fades from the old background into the new one.
                anime.SetTextureAtIndex(BeforeIndex, anime.GetTextureAtIndex(AfterIndex));
                anime.SetTextureAtIndex(AfterIndex, tex);
                anime.AnimFrame = BeforeFrame;
                anime.EndFrame = AfterFrame;
                anime.Play();
                anime.UpdateAlways();
            }
        });
    }
}
