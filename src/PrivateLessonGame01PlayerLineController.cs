using UnityEngine;

/// <summary>
/// P-Lesson05 「置いていて光らせるやつ」のマネージャー
/// </summary>
public class PrivateLessonGame01PlayerLineController : MonoBehaviour
{
    #region inner
    /// <summary>
    /// ラインの色
    /// </summary>
    public enum LineColor
    {
        Top,  // 強制的に上
        Bottom, // 強制的に下
    }
    #endregion

    [SerializeField]
    private uTools.uTweenAlpha[] tweenAlpha;

    /// <summary>
    /// ラインの色を変える
    /// </summary>
    /// <param name="no">強制的に片方引く</param>
    public void ColorChange(int no)
    {
        // Assumes two tweens, index 0 and 1; the other is faded out.
        this.tweenAlpha[no].FadeIn();
        this.tweenAlpha[1 - no].FadeOut();
    }
}
