using Donuts;
using Donuts.Tutorial;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スコアパートのクラス
/// 自分と対戦相手の結果を並べて表示する
/// </summary>
public class PvpResultScore : MonoBehaviour {

    /// <summary>
    /// 自分の結果パネル
    /// </summary>
    [SerializeField]
    PvpResultPanel myPanel;
    /// <summary>
    /// 対戦相手の結果パネル
    /// </summary>
    [SerializeField]
    PvpResultPanel enemyPanel;

    /// <summary>
    /// 表示の完了を通知する最後のアニメーション
    /// </summary>
    [SerializeField]
    FrameTween lastTween;

    /// <summary>
    /// データを渡し、子コンポーネントのセットに使う
    /// </summary>
    public void Initialize(TaskQueue task, PvpResultManager.Data data, System.Action onFinish)
    {
        // Both panels read the same Data; the type field set on each panel decides which side it
        // shows.
        myPanel.Initialize(task, data);
        enemyPanel.Initialize(task, data);
        // lastTween is set in the scene as the final animation; it decides when the tap prompt
        // appears.
        lastTween.OnShowFinish.AddListener(()=>
        {
            onFinish();
        });
    }
}
