/*
 * Handles decide and pickup events on the collection-set list. Deciding the placeholder row (id 0)
 * opens opponent selection. Deciding a real set opens item selection for that set. Picking up any
 * row refreshes a shared preview image.
 */
using Donuts;
using Donuts.Common;
using Donuts.Master;
using Donuts.Network;
using Donuts.SceneLoadParameter;
using UnityEngine;
using UnityEngine.UI;

public class CollectSetListManager : ListManagerBase<CollectSetListData, CollectSetScrollList>
{
    [SerializeField]
    RawImage setCardImage;
    [SerializeField]
    Texture2D noSetCardImage;

    public override void OnDecide(CollectSetListData nodeData)
    {
        if (nodeData.CollectionSetId == 0)
        {
            // The placeholder row opens opponent selection with id 0 and no extra data.
            var param = new UserBattleEnemySelectLoadParameter(0, null);
            SceneManager.Instance.LoadScene(Scene.UserBattleEnemySelect, param, false, false);
        }
        else
        {
            var param = new UserBattleCollectItemLoadParameter(nodeData.CollectionSetId);
            SceneManager.Instance.LoadScene(Scene.UserBattleCollectItemSelect, param, false, false);
        }
    }

    public override void OnPickup(CollectSetListData nodeData)
    {
        updateSetCardImage(nodeData);
    }

    void updateSetCardImage(CollectSetListData nodeData)
    {
        // A set with no completions shows the fixed texture from the inspector; otherwise the
        // reward card's image loads asynchronously. The placeholder row also has count 0, so it
        // takes the first branch and never reads its null master.
        if (nodeData.CollectionSetCompCount == 0)
        {
            setCardImage.texture = noSetCardImage;
        }
        else
        {
            var fileName = CardMaster.GetCardFileName(nodeData.CollectionSetMaster.RewardCardId);
            ResourceManager.Instance.LoadTexture(fileName, t =>
            {
                setCardImage.texture = t;
            });
        }
    }
}
