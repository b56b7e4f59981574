/*
 * Gives each renderer or canvas a sorting order equal to its OrderInLayer base value plus the
 * number of objects already registered under that value. When one is destroyed, later entries
 * shift down so the orders stay contiguous.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SortingLayerの設定を変え、描画順番をいじる
/// </summary>
public class OrderInLayerSetter : MonoBehaviour
{
    /// <summary>
    /// OrderInLayerに依存
    /// </summary>
    [SerializeField]
    OrderInLayer orderInLayer;
    Renderer renderer;
    Canvas canvas;
    static AutoInitializeDictionary<OrderInLayer, List<OrderInLayerSetter>> objList = new AutoInitializeDictionary<OrderInLayer, List<OrderInLayerSetter>>();

    public OrderInLayer OrderInLayer { get { return orderInLayer; } }

    void Awake()
    {
        // For example, a base of 100 with two objects already registered gives 102.
        int num = (int)orderInLayer + objList[orderInLayer].Count;
        renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.sortingOrder = num;
        }
        else
        {
            // Without a Renderer, the object is expected to carry a Canvas.
            canvas = GetComponent<Canvas>();
            canvas.sortingOrder = num;
        }
        objList[orderInLayer].Add(this);
    }

    void OnDestroy()
    {
        var list = objList[orderInLayer];
        int i = list.IndexOf(this);
        list.RemoveAt(i);
        // Each entry after the removed one moves down by one, so the orders stay base, base+1 and
        // so on, with no gap.
        while (i < list.Count)
        {
            if (list[i].renderer != null)
            {
                list[i].renderer.sortingOrder--;
            }
            else
            {
                list[i].canvas.sortingOrder--;
            }
            i++;
        }
    }
}
