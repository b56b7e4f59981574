/*
 * Creates one sticky per lesson, sorted by start time, up to the number of create points. Each
 * sticky is parented to a point that is nudged sideways at random. ShowAllSticky then activates
 * them all at scale zero.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ING付箋のマネージャー
/// </summary>
public class IngHomeStickyManager : MonoBehaviour
{
    // 生成位置を中心とした横のバラつき度合い
    const float PositionXFrequency = 15f;
    
    [SerializeField]
    IngHomeSticky nodeBase;

    [SerializeField]
    Transform[] createPoints;

    List<IngHomeSticky> nodeList = new List<IngHomeSticky>();

    public void CreateNodes(NetworkModel.LessonInfo[] datas, TaskQueue task)
    {
        // 開始時間順に並べ替え
        datas = datas.OrderBy(d => d.startTime).ToArray();
        
        for (int i = 0; i < datas.Length; i++)
        {
            if (nodeList.Count >= createPoints.Length)
            {
                break;
            }

            var node = Instantiate(nodeBase);

            node.SetData(datas[i], task);
            
            node.transform.SetParent(createPoints[i], false);
            node.transform.SetLocalPosition(0, 0);

            // 横の位置をランダムで左右にずらす
            float posX = UnityEngine.Random.Range(-PositionXFrequency, PositionXFrequency);
            // The point itself is shifted by up to 15 units either way, moving the sticky with it.
            createPoints[i].AddLocalPositionX(posX);
            
            nodeList.Add(node);            
        }

        // Each sticky becomes the first child of its point, so it draws behind any other children
        // there.
        for (int i = 0; i < nodeList.Count - 1; i++)
        {
            nodeList[i].transform.SetAsFirstSibling();
        }

        var finalNode = nodeList.LastOrDefault();
        if (finalNode != null)
        {
            finalNode.transform.SetAsFirstSibling();
        }
    }

    public void ShowAllSticky()
    {
        nodeList.ForEach(n =>
        {
            // Scale is reset before activation, and activating runs the sticky's OnEnable
            // animation and hover.
            n.transform.SetLocalScale(0);
            n.gameObject.SetActive(true);
        });
    }
}
