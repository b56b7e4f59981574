/// <summary>
/// Scroll list of mission rows; all behaviour comes from ScrollListBase.
/// </summary>
public class MissionScrollList : ScrollListBase<MissionListData>
{
}
