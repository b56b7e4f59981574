/*
 * Wraps one mail response with a flag for whether its body is shown; by default it is hidden.
 */
using UnityEngine;

//データ ---------
public class IngMailListData
{
    public IngMailListData(NetworkModel.IngMail data, bool isShowBody = false)
    {
        ResData = data;
        IsShowBody = isShowBody;
    }

    public NetworkModel.IngMail ResData { get; private set; }
    public bool IsShowBody { get; set; }
}
