/*
 * Controls the category tabs, title, list background, gauge and cost label of the song select
 * screen. Initialize finds which chart categories the server response contains, picks the starting
 * category and turns on a tab only for categories that have charts. ChangeCategory only records a
 * new category, and UpdateLayout must then run to repaint everything from it. The serialized
 * colors, texts, gauges, labels and buttons are indexed by the integer value of ChartCategory, so
 * each needs an entry per enum value. The event top button and synchro gauge are used only when
 * the response carries an event status.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ノマクエ楽曲選択画面 カテゴリ別のレイアウト管理クラス
/// </summary>
public class SongSelectCategoryLayoutManager : MonoBehaviour
{

    [SerializeField]
    Text title;

    [SerializeField]
    Image listBg;

    [SerializeField]
    Button eventTopButton;

    [SerializeField]
    RectTransform categoryButtonBase;

    [SerializeField]
    Vector2 buttonBaseSizeShort;

    [SerializeField]
    Color32[] categoryColors;

    [SerializeField]
    Color32[] buttonColors;

    [SerializeField]
    string[] titleTexts;

    [SerializeField]
    GameObject[] categoryGauges;

    [SerializeField]
    string[] costLabels;

    [SerializeField]
    SynchroGauge synchroGauge;

    [SerializeField]
    Text costLabel;

    [SerializeField]
    List<Button> categoryButtons;

    [SerializeField]
    List<Image> categoryLabels;

    /// <summary>
    /// True when the response had an event status; UpdateLayout then also passes the current
    /// category on to the synchro gauge.
    /// </summary>
    bool hasNextNumberLive;

    /// <summary>
    /// 現在選択しているカテゴリ
    /// </summary>
    public ChartCategory CurrentCategory { get; private set; }


    public void Initialize(NetworkModel.ResLiveStageMain res, ChartCategory defaultCategory)
    {
        // result.chartList に含まれるカテゴリみ取得(重複排除)
        var hasCategoryChartGroups = res.chartList.GroupBy(c => c.Category).ToList();

        // 指定カテゴリがない場合は0番目のカテゴリを選択
        bool hasDefaultCategory = hasCategoryChartGroups.Any(g => g.Key == defaultCategory);
        // Groups keep first-appearance order. With charts in Normal and then Macaroon and a
        // default category that has none, Normal is chosen.
        CurrentCategory = hasDefaultCategory ? defaultCategory : hasCategoryChartGroups[0].Key;

        // カテゴリ数が1なら使用しない
        if (hasCategoryChartGroups.Count == 1)
        {
            // With a single category no tabs are shown, and Initialize returns before the event
            // button setup below.
            categoryButtonBase.gameObject.SetActive(false);
            return;
        }

        // カテゴリ数が2のときは、ボタンベースの大きさを変更
        if (hasCategoryChartGroups.Count == 2)
        {
            categoryButtonBase.sizeDelta = buttonBaseSizeShort;
        }

        var categories = GameUtility.GetEnumValues<ChartCategory>();
        categories.ForEach(category =>
        {
            // Only categories with at least one chart get their button switched on and given the
            // tap sound; the other buttons keep the active state they already had.
            bool enabled = res.chartList.Any(c => c.Category == category);

            // 楽曲があるカテゴリのボタンを表示
            if (enabled)
            {
                Button categoryButton = categoryButtons[(int)category];
                categoryButton.AddTapSE();
                categoryButton.gameObject.SetActive(true);
            }
        });

        // ネクストナンバー用の処理
        hasNextNumberLive = res.userEventStatus != null;
        if (hasNextNumberLive)
        {
            var name = MessageManager.GetMessage(MessageID.NextNumberConsumePoint, res.eventInfo.eventItemName);
            // Entry 7 is the cost text that UpdateLayout shows when the current category's value
            // is 7. It is replaced here with the event item's consume-point message.
            costLabels [7] = name;

            eventTopButton.gameObject.SetActive(true);
            eventTopButton.AddTapSE();
            eventTopButton.onClick.AddListener(() =>
            {
                SceneManager.Instance.LoadScene(Scene.NextNumberLiveTop);
            });
        }
    }

    public void ChangeCategory(int categoryIndex)
    {
        // The index is cast straight to ChartCategory; nothing on screen changes until
        // UpdateLayout runs afterwards.
        CurrentCategory = (ChartCategory)categoryIndex;
    }

    /// <summary>
    /// 現在選択しているカテゴリに合わせて選択しているボタンの背景色を変更
    /// </summary>
    public void UpdateLayout()
    {
        int index = (int)CurrentCategory;

        // ボタンとラベルの色をリセット
        var categories = GameUtility.GetEnumValues<ChartCategory>();
        categories.ForEach(c =>
        {
            // Every tab is first reset to enabled and white with a gray label, so afterwards only
            // the current tab ends up disabled and colored.
            categoryButtons [(int)c].interactable = true;
            categoryButtons [(int)c].image.color = Color.white;
            categoryLabels [(int)c].color = Color.gray;
        });

        // 押したボタンの色と文字に変更
        categoryButtons [index].interactable = false;
        categoryButtons [index].image.color = buttonColors [index];
        categoryLabels [index].color = Color.white;

        listBg.color = categoryColors [index];

        title.text = titleTexts [index];

        // Gaugeを切り替え
        categories.ForEach(c => categoryGauges [(int)c].SetActive(false));
        // All gauges were hidden just before, so exactly one gauge stays active.
        categoryGauges [index].SetActive(true);

        costLabel.text = costLabels [index];

        // ネクストナンバー用の処理
        if (hasNextNumberLive)
        {
            synchroGauge.ChangeCategory(CurrentCategory);
        }
    }

}
