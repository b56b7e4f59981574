namespace NetworkModel
{
    /// <summary>
    /// The fields the PvP preparation, start and result responses share, read while waiting for the
    /// next PvP request.
    /// </summary>
    public interface IResPvpBase
    {
        long timeLimit { get; }             // タイムリミット
        long nextConnectionFrame { get; }   // 次回通信フレーム
        long userNextAction { get; }        // ユーザー動作
    }
}
