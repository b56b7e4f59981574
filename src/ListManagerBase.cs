/*
 * Owns a list's data and its scroll list. MakeList loads a prefab named after the manager type,
 * sizes and parents it, and then hands the data to the scroll list. Later calls change the
 * IsSelected and IsPickuped flags on the data, repaint all nodes, and compare the any-selected and
 * all-selected results against cached values, so OnSelectChange and OnAllSelectChange fire only on
 * a change. Nodes call OnPickup and OnDecide back into this class. listDatas and scrollList are
 * set inside the asynchronous load callback, so most members need that callback to have run first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ListManager基底クラス
/// </summary>
/// <typeparam name="T"></typeparam>
public class ListManagerBase<T, U> : MonoBehaviour where T : IListData where U : ScrollListBase<T>
{
    protected List<T> listDatas;
    protected U scrollList;
    protected GameObject listObj;

    //--- ここからListManagerのイベント付きプロパティ関連
    // 全アイテムのうちどれかひとつでも選択されているかどうかが変わった時に呼ぶアクションイベント
    public Action<bool> OnSelectChange;

    // 全アイテムが選択されているかどうかが変わった時に呼ぶアクションイベント
    public Action<bool> OnAllSelectChange;

    // アイテムのピックアップ状況が変わった時に呼ぶアクションイベント
    public Action OnPickupChange;

    /// <summary>
    /// Raised after each warning visibility check, whether or not the visibility changed.
    /// </summary>
    public Action OnWarning;

    // 全アイテムのうちどれかひとつでも選択されているかどうかの状態
    private bool isSelected;

    // 全アイテムが選択されているかどうかの状態
    private bool isAllSelected;
    //--- ここまでListManagerのイベント付きプロパティ関連

    [SerializeField]
    protected Text warningText;


    [SerializeField]
    protected MessageID warningMessageId;

    /// <summary>
    /// Row background sprites; a node falls back to NormalSprite when the pickup or selected sprite
    /// is null.
    /// </summary>
    public Sprite NormalSprite;

    public Sprite SelectedSprite;

    public Sprite PickupedSprite;

    /// <summary>
    /// Parent object of warningText, shown only while the list has no rows.
    /// </summary>
    private GameObject warningObject;


    /// <summary>
    /// 作成されているリストの中で、現在ピックアップされているデータを返す（初期値はnull）
    /// </summary>
    public T PickupedData { get; private set; }

    /// <summary>
    /// 現在画面中央にあるアイコンのID
    /// </summary>
    public int CurrentPickupId
    {
        get { return this.scrollList.PickupNodeIndex; }
    }

    /// <summary>
    /// リストのデータの数を取得する
    /// </summary>
    public int DataCount
    {
        get { return this.listDatas.Count; }
    }

    /// <summary>
    /// リストの生成を行う
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="pickupId"> ピックアップ（画面の中央に表示）のアイテムのId </param>
    public void MakeList(Action callback = null, float x = 0f, float y = 0f, float width = -1, float height = -1, int pickupId = 0)
    {
        // Passes a new empty list, so the list is built with no rows and DataCount is 0 until
        // Reload supplies data.
        var nullData = new List<T>();
        MakeList(nullData, callback, x, y, width, height, pickupId);
    }

    public void MakeList(List<T> data, Action callback = null, float x = 0f, float y = 0f, float width = -1, float height = -1, int pickupId = 0)
    {
        // The runtime type name is used, so AttackLogListManager loads List/AttackLog; any
        // namespace in the type name would remain in the path.
        var resourceName = this.GetType().ToString().Replace("ListManager", string.Empty);

        ResourceManager.Instance.InstantiatePrefab("List/" + resourceName, (GameObject list) =>
        {
            list.transform.position = new Vector3(x, y, 0);
            list.name = resourceName;
            list.transform.SetParent(this.transform, false);
            this.listObj = list;
            this.listDatas = data;

            //✩ リストの自動延長と位置関係の整理
            var autoSizeTrans = list.GetComponent<RectTransform>();

            // -1 means keep the prefab's size. Giving either size sets both anchors to the center,
            // so the size delta equals the actual size.
            if (-1 != width || -1 != height)
            {
                // 位置指定が中央になる
                autoSizeTrans.anchorMax = Vector2.one * 0.5f;
                autoSizeTrans.anchorMin = Vector2.one * 0.5f;
            }

            if (width != -1)
            {
                // リスト操作ボタンの位置とのズレ調整
                // カードの時のみ、スクロールリスト幅からボタン座標の設定をしてる
                // 変更する時は要確認
                // メッセージもあるため、ここで処理
                autoSizeTrans.SetSizeDeltaX(width);
                if (resourceName == "Card")
                {
                    var w = autoSizeTrans.FindChild("Scrollbar");
                    w.GetComponent<RectTransform>().SetSizeDeltaX(width);
                }
            }

            if (height != -1)
            {
                autoSizeTrans.SetSizeDeltaY(height);
            }

            this.scrollList = list.GetComponentInChildren<U>(); //ListScrollをアタッチしているはず
            if (null == this.scrollList)
            {
                Debug.LogError("アタッチされるはずのスクリプトがリストのプレハブにありません");
            }

            this.resourceLoad(callback, pickupId);
        });
    }

    protected virtual void resourceLoad(Action callback, int pickupId)
    {
        // Without warningText, neither showWarning nor OnWarning runs when the list loads.
        if (null != this.warningText)
        {
            this.warningObject = warningText.transform.parent.gameObject;
            this.warningText.text = MessageManager.GetMessage(this.warningMessageId);
            this.showWarning();
        }

        // The first build uses the scroll list's own HasAnimation setting, while Reload takes the
        // animation flag as an argument.
        this.scrollList.InitiateParams(
            this.listDatas,
            callback,
            this.scrollList.HasAnimation,
            pickupId);
    }

    private void showWarning()
    {
        if (null != this.warningObject)
        {
            // The warning is shown only when there are no rows and the message text is not empty.
            this.warningObject.SetActive(listDatas.Count == 0 && !string.IsNullOrEmpty(warningText.text));
        }
        if (null != this.OnWarning)
        {
            OnWarning();
        }
    }

    public virtual void Reload(List<T> data = null, Action callback = null, bool animationFlg = true, int pickupId = 0)
    {
        // A null argument reloads the current data. Pickup flags are cleared and scroll movement
        // is stopped before the scroll list is rebuilt.
        this.listDatas = data ?? this.listDatas;
        this.showWarning();
        ReleasePickupAll();

        // 強制的にスクロールの動きを止めている
        this.scrollList.ScrollRect.StopMovement();
        this.scrollList.InitiateParams(this.listDatas, callback, animationFlg, pickupId);
    }

    /// <summary>
    /// 現在表示しているリストのデータを全て取得する
    /// </summary>
    /// <returns></returns>
    public List<T> GetAllData()
    {
        // Returns the live list itself, so any changes made by callers affect this manager's
        // state.
        return this.listDatas;
    }

    /// <summary>
    /// 選択状態になっているデータを取得する
    /// </summary>
    /// <returns></returns>
    public List<T> GetSelectedData()
    {
        return this.listDatas.Where(data => data.IsSelected).ToList();
    }

    /// <summary>
    /// 選択状態が指定した数かどうかを確認する
    /// </summary>
    /// <param name="count"> 指定した選択数 </param>
    /// <returns></returns>
    public bool IsEqualSelectedCount(int count)
    {
        return this.GetSelectedData().Count == count;
    }

    /// <summary>
    /// リスト内で選択状況になっている物があるかを確認
    /// </summary>
    /// <returns></returns>
    public virtual bool IsSelected()
    {
        return this.listDatas.Any(data => data.IsSelected);
    }

    /// <summary>
    /// リストのすべてのデータが選択されているかを確認
    /// </summary>
    /// <returns></returns>
    public virtual bool IsAllSelected()
    {
        // In this base check an empty list counts as not all selected.
        return this.listDatas.Count == 0
            ? false
            : this.GetSelectedData().Count == this.listDatas.Count;
    }

    public bool IsPickuped()
    {
        return this.listDatas.Any(data => data.IsPickuped);
    }

    /// <summary>
    /// リストにすでにあるデータからnumber番目のデータを返す
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public T GetData(int number)
    {
        return this.listDatas[number];
    }

    /// <summary>
    /// 表示済みのリストを表示する
    /// </summary>
    public void ShowList()
    {
        if (null != this.listObj)
        {
            this.listObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 表示済みのリストを非表示にする
    /// </summary>
    public void HideList()
    {
        if (null != this.listObj)
        {
            this.listObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// リストのすべて(リストで表示されているすべてではない)のアイテムを選択した状態にする
    /// </summary>
    public void CheckAll(int max = int.MaxValue, Func<T, bool> condition = null)
    {
        if (null == condition)
        {
            condition = (d) => { return !d.IsSelected; };
        }

        // Rows that are already selected count against the limit. With the default condition, max
        // 5 and 2 selected marks at most 3 more; at or over max, nothing changes.
        max -= this.GetSelectedData().Count;
        foreach (var data in listDatas.Where(condition).Take(max))
        {
            data.IsSelected = true;
        }

        this.updateDisplay();
    }

    /// <summary>
    /// リストのすべて(リストで表示されているすべてではない)のアイテムを未選択状態にする
    /// </summary>
    public virtual void RemoveCheckAll()
    {
        foreach (var data in this.listDatas)
        {
            data.IsSelected = false;
        }
        this.updateDisplay();
    }

    /// <summary>
    /// 画面とデータに変更があり次第このメソッドにより更新を行う
    /// </summary>
    protected void updateDisplay()
    {
        // Nodes are repainted before the change events fire, so handlers see the updated nodes.
        this.scrollList.UpdateAllNode();
        this.CheckSelectChange();
    }

    /// <summary>
    /// 現在の状態を確認して、イベントが登録されていれば呼ぶ
    /// </summary>
    public void CheckSelectChange()
    {
        var currentIsSelected = this.IsSelected();
        var currentIsAllSelected = this.IsAllSelected();

        // Each event fires only when its result differs from the cached one. For example,
        // selecting the first of 3 rows raises OnSelectChange(true) but not OnAllSelectChange.
        if (this.isSelected != currentIsSelected)
        {
            this.isSelected = currentIsSelected;
            if (null != this.OnSelectChange)
            {
                this.OnSelectChange(this.isSelected);
            }
        }

        if (this.isAllSelected != currentIsAllSelected)
        {
            this.isAllSelected = currentIsAllSelected;
            if (null != this.OnAllSelectChange)
            {
                this.OnAllSelectChange(this.isAllSelected);
            }
        }
    }

    /// <summary>
    /// PickupNode呼び出しを受けてのピックアップ状態更新処理をしてからPickupNodeイベントを取り付けたクラスのPickupNodeを呼ぶ
    /// </summary>
    /// <param name="node"></param>
    public virtual void OnPickup(T nodeData)
    {
        // Keeps the last data passed in; ReleasePickupAll clears the flags but leaves this value
        // as it is.
        this.PickupedData = nodeData;
        this.CheckSelectChange();
        if (null != this.OnPickupChange)
        {
            this.OnPickupChange();
        }
    }

    public void ReleasePickupAll()
    {
        // Clears the flag on every row and repaints, but does not raise the selection events.
        this.listDatas.ForEach(d => d.IsPickuped = false);
        this.scrollList.UpdateAllNode();
        if (null != this.OnPickupChange)
        {
            this.OnPickupChange();
        }
    }

    /// <summary>
    /// Empty hook, called by a node when its already picked-up data is tapped again.
    /// </summary>
    public virtual void OnDecide(T nodeData)
    {
    }
}
