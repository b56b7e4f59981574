/*
 * Row data wrapping one DormitoryInfo record. Purchase responses are copied into this same record,
 * so rows that reread it show the new values.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class DormitoryListData : IListData
{
    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    public NetworkModel.DormitoryInfo Data { get; private set; }
    public DormitoryListData(NetworkModel.DormitoryInfo data)
    {
        Data = data;
    }
}
