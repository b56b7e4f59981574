/*
 * Menu scene that sets up four lesson and produce banners and shows the player's money and card
 * count. Each banner takes its text from its campaign master at once. Its texture, click handler
 * and tap sound are attached only in the texture-load callback, so a banner is not clickable until
 * its image has loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using NetworkModel;

public class ProduceLessonManager : SceneBase
{
    public const int MaxSelectNumber = 30;

    [SerializeField]
    private Button groupLesson;

    [SerializeField]
    private Button specialLesson;

    [SerializeField]
    private Button itemProduce;

    [SerializeField]
    private Button sell;

    [SerializeField]
    private Text goldNum;
    [SerializeField]
    private Text idolNum;

    #region SceneBase

    protected override bool isOldDesign
    {
        get
        {
            return false;
        }
    }

    protected override Title firstViewId
    {
        get
        {
            return Title.ProduceLesson;
        }
    }

    #endregion

    void Start()
    {
        setBanner(ProduceCampaignMaster.Type.GroupLesson, groupLesson, Scene.GroupLesson);
        setBanner(ProduceCampaignMaster.Type.SpecialLesson, specialLesson, Scene.SpecialLesson);
        setBanner(ProduceCampaignMaster.Type.ItemProduce, itemProduce, Scene.ItemProduceCardSelect);
        setBanner(ProduceCampaignMaster.Type.Sell, sell, Scene.Sell);

        UserStatus status = Player.Instance.UserStatus;
        // The "#,0" format groups thousands, for example 1234567 as "1,234,567".
        goldNum.text = status.money.ToString("#,0");
        // Shown as owned over capacity, for example "12/100".
        idolNum.text = status.cardNum + "/" + status.maxCardNum;

        startTask();
    }

    /// <summary>
    /// Changes the scene to target on click; the campaign master is looked up by type.
    /// </summary>
    void setBanner(ProduceCampaignMaster.Type type, Button button, Scene target)
    {
        ProduceCampaignMaster master = ProduceCampaignMaster.GetByPK(type);
        button.GetComponentInChildren<Text>().text = master.Attention;
        initTask.EnqueueLoadTexture(master.BannerFileName, tex =>
        {
            button.GetComponent<RawImage>().texture = tex;
            button.onClick.AddListener(() =>
            {
                SceneManager.Instance.LoadScene(target);
            });

            button.AddTapSE();
        });
    }
}
