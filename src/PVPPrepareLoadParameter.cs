/*
 * Carries the live preparation response into the friend PvP prepare scene through the scene
 * loader.
 */
using NetworkModel;

/// <summary>
/// フレンドPvP準備画面の引数
/// </summary>
public class PvpPrepareLoadParameter : ISceneLoadParameter {

    public PvpPrepareLoadParameter(ResPvpLivePreparation res) {
        ResPvpLivePreparation = res;
    }

    public ResPvpLivePreparation ResPvpLivePreparation { get; private set; }
}
