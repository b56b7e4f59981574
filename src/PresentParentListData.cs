/*
 * Holds one row of present children for the icon list, with its own selection and pickup flags,
 * which start unselected.
 */
using System.Collections.Generic;

public class PresentParentListData : IListData, IIconListParentData<PresentListData>
{
    public PresentParentListData(List<PresentListData> childDatas)
    {
        IsSelected = false;
        IsPickuped = false;
        ChildListData = childDatas;
    }

    public bool IsSelected { get; set; }

    public bool IsPickuped { get; set; }

    public List<PresentListData> ChildListData { get; set; }
}
