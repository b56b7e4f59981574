using System;
using UnityEngine;

/// <summary>
/// PvpTopのロード用パラメータを管理するクラス
/// </summary>
public class PvpTopLoadParameter : ISceneLoadParameter {
    /// <summary>
    /// PvpTopのロード用パラメータを生成する
    /// </summary>    
    public PvpTopLoadParameter(
        Action onWaitingError
    ) {
        // The same action can be passed on again, so every waiting phase returns to the same place
        // on failure.
        OnWaitingError = onWaitingError;
    }

    /// <summary>
    /// 各フェーズでwaitingが失敗した時に遷移するメソッドを取得する
    /// </summary>
    public Action OnWaitingError { get; private set; }
}
