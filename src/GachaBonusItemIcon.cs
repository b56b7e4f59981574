/*
 * Shows one bonus item with its icon, count, lock and got stamp. SetData draws the item's state at
 * once. The exception is a newly got item, whose stamp stays in its prefab state until ShowStamp
 * plays the sound and the alpha and scale tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class GachaBonusItemIcon : MonoBehaviour
{
    [SerializeField]
    private RawImage itemImage;

    [SerializeField]
    private Text itemNumText;

    [SerializeField]
    private GameObject lockImage;

    [SerializeField]
    private Image getImage;

    [SerializeField]
    private uTweenAlpha getImageTweenAlpha;

    [SerializeField]
    private uTweenScale getImageTweenScale;

    [SerializeField]
    private GameObject getParticle;

    [SerializeField]
    private Transform parent;

    [SerializeField]
    private Transform stampParent;

    NetworkModel.BonusItem item;

    public bool IsNew { get { return item.isNew; } }

    public void SetData(NetworkModel.BonusItem item)
    {
        this.item = item;

        // The texture is assigned in the load callback, so the image can stay empty until loading
        // completes.
        Donuts.Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(item.RewardData.IconFileName, t => itemImage.texture = t);

        itemNumText.text = string.Format("×{0}", item.itemNum);

        if (lockImage != null)
        {
            lockImage.SetActive(!item.isGet);
        }

        // Items got earlier show the stamp at full opacity and size, without the tween.
        if (item.isGet && !item.isNew)
        {
            getImage.color = Color.white;
            getImage.gameObject.transform.localScale = Vector3.one;
        }

        if (parent != null)
        {
            transform.SetParent(parent);
        }
    }

    public void ShowStamp()
    {
        if (stampParent != null)
        {
            // The stamp moves under stampParent while keeping its world position.
            getImage.gameObject.transform.SetParent(stampParent, true);
        }
        SoundManager.Instance.PlaySE(SE.LoginBonus, false, 0);
        getImageTweenAlpha.enabled = true;
        getImageTweenScale.enabled = true;
    }

    public void ShowParticle()
    {
        getParticle.SetActive(true);
    }
}
