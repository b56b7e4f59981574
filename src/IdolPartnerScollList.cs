/*
 * Scroll list for partner cards that closes the gap left by a removed node. When its animation
 * finishes, it re-enables every child button, inactive ones included.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// イドルパートナーリストのスクロールリスト本体
/// </summary>
public class IdolPartnerScollList : ScrollListBase<IdolPartnerListData>
{
    const float MoveTime = 0.2f;

    public void MoveUpNodes(IdolPartnerNode baseNode)
    {
        // Only active nodes whose DataId is above the removed node's slide up by NodeScale; after
        // MoveTime, each of those is moved back down by NodeScale in local space.
        nodeInstances
            .Where(n => n.DataId > baseNode.DataId 
                    && n.gameObject.activeSelf)
            .ForEach(n =>
                iTween.MoveAdd(n.gameObject, iTween.Hash(
                    "y", NodeScale,
                    "time", MoveTime,
                    "easeType", iTween.EaseType.linear
                    ))
            );
        
        StartCoroutine(GameUtility.WaitSeconds(() => 
            {
                nodeInstances
                    .Where(n => n.DataId > baseNode.DataId 
                        && n.gameObject.activeSelf)
                    .ForEach(n =>
                        n.transform.AddLocalPositionY(-NodeScale));
            }, MoveTime));
    }

    void Awake()
    {
        OnAnimationFinished += () => 
        {
            var btns = GetComponentsInChildren<Button>(true);
            btns.ForEach(b => b.interactable = true);
        };
    }
}
