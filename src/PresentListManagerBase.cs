/*
 * Owns the full list of presents and turns it into the displayed, filtered and sorted grid.
 * MakeList stores the box status and wires the order button and combo boxes, whose changes write
 * back into the status and call Reload. Reload filters userPresents by the manager's current
 * category, sorts them, regroups them into parent rows and redraws. UpdatePresentData and
 * SetPresentData change userPresents and reset the selection totals that PresentListData instances
 * add to. The selection and check helpers hide the info panel before acting.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Fundamental;
using Donuts;
using Donuts.Common;
using Logic.EnumHelper;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// プレゼントリストボックスのリストマネージャークラス
/// </summary>
public class PresentListManagerBase : IconListManagerBase<PresentParentListData, PresentScrollList, PresentListData>
{
    /// <summary>
    /// プレゼントマネージャー
    /// </summary>
    [SerializeField]
    private PresentManager manager = null;

    /// <summary>
    /// 並び順・フィルターのコンボBOX
    /// </summary>
    [SerializeField]
    private ComboBox[] filters = null;

    /// <summary>
    /// カード並び順のコンボBOX
    /// </summary>
    [SerializeField]
    private ComboBox cardOrder = null;

    /// <summary>
    /// 昇順・降順の切り替えbotタン
    /// </summary>
    [SerializeField]
    private Button order = null;

    /// <summary>
    /// 昇順・降順の表示テキスト
    /// </summary>
    [SerializeField]
    private Text orderTxt = null;

    /// <summary>
    /// アラートテキスト
    /// </summary>
    [SerializeField]
    private TextAlert textAlert = null;

    /// <summary>
    /// プレゼントリストのステータス
    /// </summary>
    private PresentBoxListStatus status;

    /// <summary>
    /// 選択されているカードのnumの合計値
    /// </summary>
    public long SelectingCardTotalNum { get; set; }

    /// <summary>
    /// 選択されているオーナメントの合計値 
    /// </summary>
    public long SelectingOrnamentTotalNum { get; set; }

    /// <summary>
    /// リワードのnumのキャッシュを格納
    /// </summary>
    private AutoInitializeDictionary<KeyValuePair<long, long>, long> selectNumDict = new AutoInitializeDictionary<KeyValuePair<long, long>, long>();

    /// <summary>
    /// リワードのnumのキャッシュを格納
    /// </summary>
    public AutoInitializeDictionary<KeyValuePair<long, long>, long> SelectNumDict
    {
        get { return selectNumDict; }
    }

    /// <summary>
    /// ユーザープレゼント
    /// </summary>
    protected List<PresentListData> userPresents = new List<PresentListData>();

    /// <summary>
    /// TextAlertクラス
    /// </summary>
    public TextAlert TextAlert
    {
        get { return textAlert; }
    }

    /// <summary>
    /// PresentInfoクラス
    /// </summary>
    public PresentInfo PresentInfoPanel
    {
        get { return manager.PresentInfoPanel; }
    }

    /// <summary>
    /// 最新のユーザープレゼントID保持プロパティ
    /// </summary>
    public long LatestUserPresentId { get; private set; }

    /// <summary>
    /// プレゼント総数を返すクラス
    /// </summary>
    public long PresentTotalNum { get { return userPresents.Count; } }

    /// <summary>
    /// データ反映
    /// </summary>
    /// <param name="data">データ</param>
    /// <param name="status">プレゼントリストのステータス</param>
    /// <param name="callback">終了処理</param>
    public void MakeList(List<PresentListData> data, PresentBoxListStatus status, Action callback)
    {
        this.status = status;

        // Stays 0 when the list is empty; otherwise it is the highest user present id.
        LatestUserPresentId = 0L;
        if (data.Count > 0)
        {
            LatestUserPresentId = data.Max(p => p.UserPresentId);
        }

        listDatas = getParentChildList(data);

        setOrder();
        setComboBox(cardOrder, ComboCategory.PresentIdolOrder);
        setComboBox(filters[(int)PresentBoxCategory.Card], ComboCategory.PresentIdol);
        setComboBox(filters[(int)PresentBoxCategory.Item], ComboCategory.PresentItem);
        setComboBox(filters[(int)PresentBoxCategory.Other], ComboCategory.PresentOther);

        // Reload rebuilds listDatas from userPresents using the current category, filters and
        // order.
        Reload(callback);
    }

    /// <summary>
    /// プレゼント配列を保持する
    /// </summary>
    /// <param name="userPresents">ユーザープレゼント</param>
    public void SetPresentData(List<PresentListData> userPresents)
    {
        // The list is stored as given, not copied, and the totals are cleared because they
        // belonged to the previous set.
        this.userPresents = userPresents;
        clearSelectedPresentData();
    }

    /// <summary>
    /// プレゼントを追加更新するクラス
    /// </summary>
    /// <param name="removeUserPresentIds">削除するプレゼントのIDリスト</param>
    /// <param name="additionalPresents">追加するプレゼントのリスト</param>
    public virtual void UpdatePresentData(long[] removeUserPresentIds, params NetworkModel.UserPresent[][] additionalPresents)
    {
        if (removeUserPresentIds != null && (removeUserPresentIds.Length > 0))
        {
            userPresents.RemoveAll(p => removeUserPresentIds.Contains(p.UserPresentId));
        }

        // Null or empty batches are skipped; each remaining network present becomes a
        // PresentListData bound to this manager.
        var additionalList = additionalPresents.Where(p => p != null && p.Length > 0).SelectMany(p => p.Select(data => new PresentListData(data, this))).ToList();
        userPresents.AddRange(additionalList);

        if (userPresents.Count > 0)
        {
            // LatestUserPresentId is left unchanged when the list ends up empty.
            LatestUserPresentId = userPresents.Max(p => p.UserPresentId);
        }
        // Selection totals are set back to zero after every change to the list.
        clearSelectedPresentData();
    }

    /// <summary>
    /// 選択中のプレゼント情報を破棄する
    /// </summary>
    private void clearSelectedPresentData()
    {
        SelectingCardTotalNum = 0;
        SelectingOrnamentTotalNum = 0;
        SelectNumDict.Clear();
    }

    /// <summary>
    /// チェックをすべて解除する
    /// </summary>
    public override void RemoveCheckAll()
    {
        // Clears checks on the data returned by GetAllChildData, while RemoveCheckFromAllDatas
        // walks every stored present, including ones hidden by the current filter.
        removeCheckAll(GetAllChildData());
    }

    /// <summary>
    /// 全てのデータからチェックを解除する
    /// </summary>
    public void RemoveCheckFromAllDatas()
    {
        removeCheckAll(userPresents);
    }

    /// <summary>
    /// チェックをすべて解除する
    /// </summary>
    /// <param name="target">データ</param>
    private void removeCheckAll(List<PresentListData> target)
    {
        PresentInfoPanel.Hide();
        foreach (var data in target)
        {
            // SetIsSelected(false) also subtracts each selected entry's amount from the totals.
            data.SetIsSelected(false);
        }
        updateDisplay();
    }

    /// <summary>
    /// 全て選択するクラス
    /// </summary>
    /// <param name="max">最大数</param>
    /// <param name="condition">Funcクラス</param>
    /// <param name="selectAction">リストボックスのアクション</param>
    public void CheckAll(int max = int.MaxValue, Func<PresentListData, bool> condition = null, Action<PresentListData> selectAction = null)
    {
        PresentInfoPanel.Hide();
        base.CheckAll(max, condition, selectAction);
    }

    /// <summary>
    /// プレゼントの空のデータを返すクラス
    /// </summary>
    public override PresentListData CreateEmptyChildData()
    {
        // Placeholders come from a null present, so IsEmpty is true and IsSelectable is false.
        return new PresentListData(null, this);
    }

    /// <summary>
    /// プレゼントの親データを返すクラス
    /// </summary>
    /// <param name="childList">子データ</param>
    public override PresentParentListData CreateParentData(List<PresentListData> childList)
    {
        return new PresentParentListData(childList);
    }

    /// <summary>
    /// プレゼントボックスの一覧を再ロードする
    /// </summary>
    /// <param name="callback">終了処理</param>
    public void Reload(Action callback = null)
    {
        var category = manager.Status.Category;

        updateOrderText();
        toggleOrder(category);
        toggleFilter(category);

        // The order matters: filter first, sort the filtered list in place, then group it into
        // rows.
        var data = getFilteredListDatas(userPresents, category);
        doSortListData(data, category);
        listDatas = getParentChildList(data);

        //初回はListを作る
        if (listObj == null)
        {
            MakeList(callback);
        }
        else
        {
            Reload(listDatas, callback);
        }

        CheckSelectChange();

        // Check-all is enabled only when at least one row exists.
        manager.CheckAll.interactable = (listDatas.Count != 0);
    }

    /// <summary>
    /// データを抜き取りフィルタリングして返すクラス
    /// </summary>
    /// <param name="data">データ</param>
    /// <param name="category">カテゴリー</param>
    private List<PresentListData> getFilteredListDatas(List<PresentListData> data, PresentBoxCategory category)
    {
		// All returns the same list object, so the sort that follows reorders userPresents itself.
		if (category == PresentBoxCategory.All) {
			return data;
		}

        if (category == PresentBoxCategory.Card)
        {
            data = data.Where(p => p.RewardData.Type == RewardType.Card).ToList();
        }
        else if (category == PresentBoxCategory.Item)
        {
            data = data.Where(p => p.RewardData.Type == RewardType.Item).ToList();
        }
        else
        {
            // Other covers every reward type except Card and Item.
            data = data.Where(p => p.RewardData.Type != RewardType.Card && p.RewardData.Type != RewardType.Item).ToList();
        }

        // The category's combo box supplies a filter that receives both the whole category list
        // and the candidate entry.
        var filter = filters[(int)category].Item.GetPresentFilter();
        return data.Where(d => filter(data, d)).ToList();
    }

    /// <summary>
    /// データを抜き取りソートしてくれるクラス
    /// </summary>
    /// <param name="data">プレゼントリストのデータ</param>
    /// <param name="category">カテゴリー</param>
    private void doSortListData(List<PresentListData> data, PresentBoxCategory category)
    {
        // Only the card category uses the card order combo; every other category sorts by present
        // id.
        if (category != PresentBoxCategory.Card)
        {
            data.Sort(getOrder);
            return;
        }

        if (cardOrder.Item.Type == ComboType.GetDateDesc)
        {
            data.Sort(getOrder);
        }
        else
        {
            // Any card order other than GetDateDesc uses the comparer provided by the selected
            // combo item.
            data.Sort(cardOrder.Item.GetPresentIdolOrder());
        }
    }

    /// <summary>
    /// 並び順を設定する
    /// </summary>
    private void setOrder()
    {
        updateOrderText();
        order.AddTapSE();
        // Each tap flips ascending or descending in the shared status and reloads.
        order.onClick.AddListener(() =>
        {
            status.IsAsc = !status.IsAsc;
            updateOrderText();
            Reload();
        });
    }

    /// <summary>
    /// 並び順を更新する
    /// </summary>
    private void updateOrderText()
    {
        // The label text depends on the scene type: the normal box and the other scene types use
        // different wording for the two directions.
        if (manager.Status.SceneType == PresentBoxSceneType.Normal)
        {
            orderTxt.text = status.IsAsc ? "ตามลำดับเก่าสุด" : "ตามลำดับล่าสุด";
        }
        else
        {
            orderTxt.text = status.IsAsc ? "ใกล้หมดอายุเร็วสุด" : "ใกล้หมดอายุช้าสุด";
        }
    }

    /// <summary>
    /// コンボボックスを設定する
    /// </summary>
    /// <param name="comboBox">コンボボックス</param>
    /// <param name="category">ComboCategory型のカテゴリー</param>
    private void setComboBox(ComboBox comboBox, ComboCategory category)
    {
        // The combo starts at the type saved in status for this category, and every change is
        // written back so a later MakeList restores it.
        comboBox.Initialize(category, status.ComboTypes[category]);
        comboBox.OnItemChange += (item) =>
        {
            status.ComboTypes[category] = item.Type;
            Reload();
        };
    }

    /// <summary>
    /// フィルタをトグルする
    /// </summary>
    /// <param name="changeTo">カテゴリー</param>
    private void toggleFilter(PresentBoxCategory changeTo)
    {
        // 新規カードフィルタ以外はすべて切る
        for (int i = 1; i < filters.Length; i++)
        {
            // Index 0 is never touched here; of the rest, only the filter whose index equals the
            // category stays visible.
            filters[i].gameObject.SetActive(i == (int)changeTo);
        }
    }

    private void toggleOrder(PresentBoxCategory changeTo)
    {
        // The card category shows the card order combo in place of the ascending/descending
        // button.
        var isIdol = changeTo == PresentBoxCategory.Card;
        cardOrder.gameObject.SetActive(isIdol);
        order.gameObject.SetActive(!isIdol);
    }

    /// <summary>
    /// 並び替え
    /// </summary>
    /// <param name="x">プレゼントリスト</param>
    /// <param name="y">プレゼントリスト</param>
    private int getOrder(PresentListData x, PresentListData y)
    {
        // Example: ids 5 and 9 with IsAsc true give judge 1, so 5 comes before 9. With IsAsc
        // false, or in the card category, judge is -1 and 9 comes first.
        var judge = manager.Status.Category == PresentBoxCategory.Card ? -1 : (status.IsAsc ? 1 : -1);
        return judge * x.UserPresentId.CompareTo(y.UserPresentId);
    }
}
