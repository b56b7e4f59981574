/*
 * State shared by dormitory rows: whether the move button moves cards or opens the dormitory, and
 * which dormitory is current.
 */
using Donuts;
using Donuts.Common;
using Donuts.Master;
using Donuts.Network;
using Donuts.SceneLoadParameter;

public class DormitoryListManager : ListManagerBase<DormitoryListData, DormitoryScrollList>
{
    public bool IsMoveMode { get; set; }
    public long CurrentDormitoryId { get; set; }
}
