/*
 * Runs the credits screen. It fits the credit text size to the screen's aspect ratio, hides both
 * images, queues the slideshow textures and the credit text on the inherited init task, and then
 * starts that task. When creditTween finishes, a coroutine cross-fades the two images through a
 * texture queue, and the scroller starts moving the text upward. The load callbacks fill that
 * queue, and the coroutine cycles it.
 */
using System.Collections;
using System.Collections.Generic;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クレジット画面の表示に必要な処理
/// </summary>
public class CreditManager : SceneBase {
  [SerializeField] private RawImage[] images;
  [SerializeField] private Text creditText;
  [SerializeField] private CreditScroller creditScroller;
  [SerializeField] private Tween creditTween;

  private const int StandardAspectFontSize = 23;
  private const float FadeDuration = 1f;
  private const float WaitTime = 4f;

  protected override bool isOldDesign => false;
  protected override BgmID bgm => BgmID.Credit;

  private readonly string[] ImageFileNames = {
    "ss_scout_001_01.jpg",
    "ss_scout_002_03.jpg",
    "ss_scout_003_01.jpg",
    "ss_scout_004_01.jpg",
    "ss_scout_005_02.jpg",
    "ss_scout_006_03.jpg",
    "ss_scout_007_02.jpg",
    "ss_scout_008_01.jpg",
    "ss_scout_009_01.jpg",
    "ss_scout_010_01.jpg",
    "ss_legend_001.jpg"
  };

  private Queue<Texture> textures = new Queue<Texture>();

  private void Start() {
    creditText.fontSize = (int)ScreenManager.GetFloatFilteredByAspectRatio(StandardAspectFontSize, creditText.fontSize);

    // Both images start fully transparent, so the first CrossFadeAlpha to 1 fades each one in.
    images.ForEach(i => i.canvasRenderer.SetAlpha(0f));
    creditTween.OnFinish += () => {
      StartCoroutine(changeImage());
      creditScroller.StartSilde();
    };

    ImageFileNames.ForEach(f => {
      // Textures enter the queue in the order these callbacks run.
      initTask.EnqueueLoadTexture(f, tex => {
        textures.Enqueue(tex);
      });
    });

    // 流れる文章のロード
    initTask.EnqueueLoadText("credit.txt", txt => {
      creditText.text = txt;
    });

    startTask();
  }

  private IEnumerator changeImage() {
    var imageIndex = 0;
    while(true) {
      // Each texture is dequeued and then enqueued again, so the 11 pictures cycle without end.
      // The two images take turns: image 0 shows picture A for 4 s, then fades out while image 1
      // fades in picture B.
      images[imageIndex].texture = textures.Dequeue();
      images[imageIndex].CrossFadeAlpha(1f, FadeDuration, false);
      textures.Enqueue(images[imageIndex].texture);
      yield return new WaitForSeconds(WaitTime);
      images[imageIndex].CrossFadeAlpha(0f, FadeDuration, false);
      // 交互に切り替える
      imageIndex = 1 - imageIndex;
    }
  }
}
