using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AchieveRewardPopupの中に表示する報酬アイテム
/// </summary>
public class AchieveRewardItem : MonoBehaviour
{
    [SerializeField]
    private RawImage itemIcon;
    [SerializeField]
    private Text itemName;
    [SerializeField]
    private Text itemNum;

    /// <summary>
    /// 設定された報酬のデータの表示を反映する
    /// </summary>
    public void SetData(RewardData data)
    {
        // The icon is assigned in the callback whenever loading finishes, while name and count are
        // set at once.
        ResourceManager.Instance.LoadTexture(data.IconFileName, tex=>
        {
            itemIcon.texture = tex;
        },1f);

        itemName.text =  data.Name;
        itemNum.text =  data.Num.ToString("×　#,0");
    }
}
