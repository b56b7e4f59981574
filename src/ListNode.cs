using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// アイコン一つ分の表示データを管理するクラスの基本となる
/// </summary>
public abstract class ListNode : MonoBehaviour
{
    /// <summary>
    /// 割り当てるリストの情報
    /// </summary>
    /// <param name="dataId"></param>
    /// <param name="data"></param>
    public abstract void ChangeData(int dataId, IListData data);

    /// <summary>
    /// 表示させたいデータのid
    /// </summary>
    public int DataId { get; set; }

    /// <summary>
    /// 選択することが可能かどうか
    /// </summary>
    public bool IsSelectable { get; set; }

    /// <summary>
    /// このノードに割り当てるデータの中身を更新してビューに反映する
    /// </summary>
    public virtual void UpdateData() { }

    /// <summary>
    /// Empty here; ListNodeBase provides the behaviour.
    /// </summary>
    public virtual void Pickup() { }
}
