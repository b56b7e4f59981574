using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// スライダー、チェックボックスで使用する加算、減算のボタンのベースクラス
/// </summary>
public class AddTakeButtonBase : MonoBehaviour
{
    /// <summary>
    /// 長押し時のコマンド間隔
    /// </summary>
    const long LongTapCommandTimeSpan = 50;
    /// <summary>
    /// 長押し時の初回コマンドスキップ回数
    /// </summary>
    const int LongTapCommandSkipTime = 4;

    /// <summary>
    /// 長押し時のイベントを作る
    /// </summary>
    /// <param name="button">対象のbutton</param>
    /// <param name="action">実行する処理</param>
    protected void addLongTapEvent(Button button, Action action)
    {
        // Holding fires the action every 50 ms; the first 4 ticks are skipped, so repeats begin
        // after about 250 ms. Repeat re-arms the chain after each release.
        Observable.Repeat(
            button.OnPointerDownAsObservable()
            .SelectMany(_ => Observable.Interval(TimeSpan.FromMilliseconds(LongTapCommandTimeSpan)))
            .Skip(LongTapCommandSkipTime).TakeUntil(button.OnPointerUpAsObservable()))
            .Subscribe(_ => action()).AddTo(this);
    }

    /// <summary>
    /// prop += value 時の制限を入れた処理
    /// </summary>
    /// <param name="prop"></param>
    /// <param name="value"></param>
    protected virtual void addValue(ReactiveProperty<long> prop, long value = 1)
    {
        // Negative amounts are ignored, so addValue can never subtract.
        if (value < 0) return;
        prop.Value += value;
    }

    /// <summary>
    /// prop += -value 時の制限を入れた処理
    /// </summary>
    /// <param name="prop"></param>
    /// <param name="value"></param>
    protected virtual void takeValue(ReactiveProperty<long> prop, long value = 1)
    {
        // Negative amounts are ignored, so takeValue can never add.
        if (value < 0) return;
        prop.Value -= value;
    }
}
