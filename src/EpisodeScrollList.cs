/// <summary>
/// Scroll list specialised for episode rows, adding no behaviour of its own.
/// </summary>
public class EpisodeScrollList : ScrollListBase<BaseEpisodeListData> {}
