using System;
using System.Linq;
using System.Collections.Generic;
using RectTransformExtension;
using GameObjectExtension;
using TransformExtension;
using ObjectExtension;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using GameData;

/// <summary>
/// Keeps all received mails in originalDatas and shows a filtered subset in datas. A menu of
/// filters is built lazily, and the menu and the mail list swap through hide and show tweens.
/// </summary>
public class IngMailListManager : VerticalListManager<IngMailNode, IngMailListData>
{
    public enum FilterCategory
    {
        All = 0,
        Character
    }

    public enum MailType
    {
        SelfishMode = 1,
        TensionMax,
        PersonalLevelUp,
        EpisodeUnlock,
        SlotUnlock,
        TotalLevelUp,
        CardGet,
        LiveAdd,
    }

    [SerializeField] uTweenPosition mailHideTween = null;

    [SerializeField] Button menuButton = null;
    [SerializeField] uTweenScale menuButtonTween = null;
    [SerializeField] Text mailHeader = null;
    [SerializeField] uTweenScale mailHeaderTween = null;
    [SerializeField] LayoutElement headerSize = null;

    [SerializeField] IngMailMenuNode menuNodeBase = null;

    [SerializeField] ScrollRect menuScroll = null;
    [SerializeField] uTweenPosition menuHideTween = null;

    public event Action<List<IngMailListData>> OnUpdateData;

    const float FarAway = 10000f;
    const float AnimDelay = 0.02f;
    const float NodeShowDuration = 0.5f;
    const float ScrollbarFadeDuration = 0.3f;
    public const float NodeFadeDuration = 0.5f;

    bool isShowMenu;
    bool isInitialized;

    int menuButtonCount;

    List<IngMailListData> originalDatas = new List<IngMailListData>();
    List<long> characterIds = new List<long>();
    List<IngMailMenuNode> menuNodeList = new List<IngMailMenuNode>();

    List<CanvasRenderer> menuScrollbarRenderes = new List<CanvasRenderer>();
    List<CanvasRenderer> mailScrollBarRenderes = new List<CanvasRenderer>();

    CanvasRendererFadeConfig fadeOutConfig;
    CanvasRendererFadeConfig fadeInConfig;

    CanvasRenderer[] emptyMessageRenders;

    /// <summary>
    /// The first call builds the menu and the base list; later calls only add character nodes for
    /// new characters. Each call resets the list to the default filter and hides both views until
    /// Show.
    /// </summary>
    public void MakeList(List<IngMailListData> dataList, long maxMailNum, FilterCategory defaultCategory, long characterId = 0L, bool isShowMenuList = false)
    {
        isShowMenu = isShowMenuList;
        originalDatas.Clear();
        originalDatas.AddRange(dataList);

        // 初回処理
        if (!isInitialized)
        {
            initializeMenuSetting(dataList);
            base.MakeList(dataList);
            isInitialized = true;
        }
        // 初回以外
        else
        {
            setCharacterMenuButtons(dataList);
        }

        prepareShowAnimation();
        reload(defaultCategory, characterId);
    }

    void initializeMenuSetting(List<IngMailListData> dataList)
    {
        menuButton.AddTapSE();
        menuButton.onClick.AddListener(toggleList);

        setCanvasRenderes(scrollRect.verticalScrollbar.gameObject, mailScrollBarRenderes);
        setCanvasRenderes(menuScroll.verticalScrollbar.gameObject, menuScrollbarRenderes);

        fadeOutConfig = new CanvasRendererFadeConfig(1f, 0f, ScrollbarFadeDuration, this);
        fadeInConfig = new CanvasRendererFadeConfig(0f, 1f, ScrollbarFadeDuration, this);

        emptyMessageRenders = emptyMessage.GetComponentsInChildren<CanvasRenderer>(true);

        // 分類
        var categorys = GameUtility.GetEnumValues<FilterCategory>();
        foreach (var category in categorys)
        {
            // Character nodes are created per character in setCharacterMenuButtons, not per enum
            // value.
            if (category == FilterCategory.Character) continue;
            var menuNode = Instantiate(menuNodeBase);
            menuNode.name = menuNode.name.Replace("(Clone)", category.ToString());
            menuNode.Initialize(category);
            menuNode.transform.SetParent(menuScroll.content);
            menuNode.gameObject.SetActive(true);
            menuNodeList.Add(menuNode);
        }

        setCharacterMenuButtons(dataList);
    }

    void setCharacterMenuButtons(List<IngMailListData> dataList)
    {
        // ボタンのキャラのIdを一覧に追加（ボタンは一覧から作られるので）
        foreach (var data in dataList)
        {
            var isContain = characterIds.Any(id => id == data.ResData.characterId);
            if (!isContain)
                characterIds.Add(data.ResData.characterId);
        }

        var masters = CharacterMaster.Load();
        // First throws if a character id has no CharacterMaster entry, so every mail's characterId
        // must exist in the master data.
        characterIds = characterIds
            .OrderBy(id => masters.First(m => m.CharacterId == id).EpisodeSortId)
            .ToList();

        // 各キャラの Categoryを追加
        foreach (var charId in characterIds)
        {
            // Nodes already created for a character are kept across MakeList calls; only
            // characters new to this data get a node, so menu nodes are never removed or
            // duplicated.
            if (menuNodeList.Any(n => n.CharacterId == charId)) continue;
            var characterNode = Instantiate(menuNodeBase);
            characterNode.Initialize(FilterCategory.Character, charId);
            characterNode.transform.SetParent(menuScroll.content);
            characterNode.gameObject.SetActive(true);
            menuNodeList.Add(characterNode);
        }

        // ボタンの登録
        while (menuButtonCount < menuNodeList.Count)
        {
            // Node index maps to category by clamping at 1: the first menu node (index 0, the All
            // entry) is the only non-character one, so every node from index 1 on is a character
            // node. For example, counts 0,1,2 give All, Character, Character. This holds only
            // while All stays the single non-character entry created first in
            // initializeMenuSetting.
            var category = (FilterCategory)Mathf.Min(menuButtonCount, 1);
            // The node's own CharacterId is passed, so the filter always matches the character
            // the node was built for, even when characterIds is re-sorted by EpisodeSortId.
            setFilter(menuNodeList[menuButtonCount], category, menuNodeList[menuButtonCount].CharacterId);
            menuButtonCount++;
        }

        // 未読表示
        for (int i = 0; i < menuNodeList.Count; i++)
        {
            var node = menuNodeList[i];
            node.UpdateNewMailNum(getFilteredNewMailNum(node.Category, node.CharacterId));
        }
    }

    void prepareShowAnimation()
    {
        // Both scroll views start far off-screen so nothing flashes before the first Show places
        // the viewport.
        menuScroll.transform.SetLocalPositionY(-FarAway);
        scrollRect.transform.SetLocalPositionY(-FarAway);
        scrollRect.verticalScrollbar.gameObject.SetActive(false);
        menuScroll.verticalScrollbar.gameObject.SetActive(false);
    }

    void setCanvasRenderes(GameObject obj, List<CanvasRenderer> list)
    {
        var children = obj.GetChildren(true);
        foreach (var child in children)
        {
            var renderer = child.GetComponent<CanvasRenderer>();
            if (renderer != null)
            {
                list.Add(renderer);
            }
        }
    }

    public void Show(Action onShow = null)
    {
        // Stopping coroutines cancels a pending scrollbar disable or delayed finish from an
        // earlier toggle, so it cannot fire after the new transition starts.
        StopAllCoroutines();
        toggleShowList(onShow);
    }

    public void Hide(Action onHide = null)
    {
        StopAllCoroutines();
        toggleHideList(onHide);
    }

    void toggleList()
    {
        InputBlocker.Instance.Block();
        Hide(()=>
        {
            Show(InputBlocker.Instance.Release);
        });
    }

    void toggleHideList(Action onFinish = null)
    {
        InputBlocker.Instance.Block();
        var mainUITween = isShowMenu ? menuHideTween : mailHideTween;
        mainUITween.onFinished.RemoveAllListeners();
        mainUITween.onFinished.AddListener(() =>
        {
            InputBlocker.Instance.Release();
            if (onFinish != null)
                onFinish();
        });
        mainUITween.Replay(PlayDirection.Forward);

        var scrollbar = isShowMenu ? menuScroll.verticalScrollbar : scrollRect.verticalScrollbar;
        var renderers = isShowMenu ? menuScrollbarRenderes : mailScrollBarRenderes;
        renderers.ForEach(r => r.FadeAlpha(fadeOutConfig));
        // The scrollbar is disabled only once its fade has run, so the fade stays visible;
        // toggleShowList re-enables it before fading in.
        StartCoroutine(GameUtility.WaitSeconds(() => scrollbar.gameObject.SetActive(false), ScrollbarFadeDuration));

        if (isShowMenu)
            menuNodeList.ForEach(n => n.FadeOut());
        else
            nodes.ForEach(n => n.FadeOut());
        // The flag flips at the start of the hide so that the Show that follows in toggleList
        // presents the other panel: hiding the menu shows the mail list, and the reverse.
        isShowMenu = !isShowMenu;
    }

    void toggleShowList(Action onFinish = null)
    {
        var scrollbar = isShowMenu ? menuScroll.verticalScrollbar : scrollRect.verticalScrollbar;
        scrollbar.gameObject.SetActive(true);

        var renderers = isShowMenu ? menuScrollbarRenderes : mailScrollBarRenderes;
        renderers.ForEach(r => r.FadeAlpha(fadeInConfig));

        var showUI = isShowMenu ? menuScroll : scrollRect;
        var ani = isShowMenu ? menuHideTween : mailHideTween;
        // The viewport starts at the hide tween's from position, undoing the offset that hide
        // tween left behind.
        showUI.viewport.SetAnchoredPosition(ani.from.x, ani.from.y);
        showUI.content.SetAnchoredPositionY(0f);

        var icounter = 0;
        var time = 0f;
        if (isShowMenu)
        {
            menuNodeList.ForEach(n => n.PrepareShowAnimation());
            for (var i = 0; i < menuNodeList.Count; i++)
            {
                menuNodeList[i].ResetAlpha();

                // Maskの範囲内であれば演出を行う
                if (menuNodeList[i].IsInMask)
                {
                    menuNodeList[i].PlayShowAnimation(time);
                    time += AnimDelay;
                    icounter++;
                }
            }
        }
        else
        {
            emptyMessageRenders.ForEach(r => r.SetAlpha(0));
            // Header and menu button are collapsed to zero scale and grow back only after the
            // nodes have shown.
            mailHeaderTween.value = menuButtonTween.value = Vector3.zero;

            if (datas.Count <= 0)
            {
                var config = new CanvasRendererFadeConfig(0f, 1f, ScrollbarFadeDuration, this);
                emptyMessageRenders.ForEach(r => r.FadeAlpha(config));
            }

            nodes.ForEach(n => n.PrepareShowAnimation());
            for (var i = 0; i < nodes.Count; i++)
            {
                nodes[i].ResetAlpha();

                // Maskの範囲内であれば演出を行う
                if (nodes[i].IsInMask)
                {
                    nodes[i].PlayShowAnimation(time);
                    time += AnimDelay;
                    icounter++;
                }
            }
        }
        // The mail list waits an extra NodeShowDuration beyond the last stagger so its node
        // animations finish; e.g. 10 visible nodes give 10 × 0.02 + 0.5 = 0.7 s. The menu waits
        // only for the stagger.
        var timeSpan = isShowMenu ? time : time + NodeShowDuration;

        // This Block is paired with the Release in the delayed callback; toggleList's outer Block
        // is released through onFinish.
        InputBlocker.Instance.Block();
        StartCoroutine(GameUtility.WaitSeconds(()=>
        {
            if (!isShowMenu)
            {
                menuButtonTween.Replay(PlayDirection.Forward);
                mailHeaderTween.Replay(PlayDirection.Forward);
            }
            InputBlocker.Instance.Release();
            if(onFinish !=null)
                onFinish();
        }, timeSpan));
    }

    void reload(FilterCategory category, long characterId)
    {
        // Bodies collapse on every filter change, which keeps ChangeContentHeight's extra height
        // at zero right after a reload.
        originalDatas.ForEach(d => d.IsShowBody = false);
        datas = getFilteredMailList(category, characterId);
        mailHeader.text = category.GetName(characterId);
        base.reload();
        ChangeContentHeight();
        scrollRect.content.anchoredPosition = Vector2.zero;
    }

    public void ChangeContentHeight()
    {
        var addedBodyHeight = 0f;
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].IsShowBody)
            {
                // Each open body adds its line height plus fixed padding in place of the collapsed
                // node height. For example, a body with two newlines is 3 lines: 3 × 24 + 230 −
                // NodeHeight.
                var lineNum = 1 + datas[i].ResData.body.CountChar("\n");
                addedBodyHeight += lineNum * 24 + 230 - NodeHeight;
            }
        }

        scrollRect.content.SetSizeDeltaY(DefaultContentsSize + headerSize.minHeight + addedBodyHeight);
    }

    List<IngMailListData> getFilteredMailList(FilterCategory category, long characterId = 0)
    {
        switch (category)
        {
            case FilterCategory.All:
                // All leaves out important mails (PersonalLevelUp, CardGet); they are listed only
                // under their character.
                return originalDatas
                    .Where(d => !((MailType)d.ResData.type).IsImportantMail())
                    .OrderByDescending(d => d.ResData.recieveTime)
                    .ToList();

            case FilterCategory.Character:
                return originalDatas
                    .Where(d => d.ResData.characterId == characterId)
                    .OrderByDescending(d => d.ResData.recieveTime)
                    .ToList();

            default:
                // An unknown category returns null, and reload then assigns it to datas.
                return null;
        }
    }

    int getFilteredNewMailNum(FilterCategory category, long characterId = 0)
    {
        switch (category)
        {
            case FilterCategory.All:
                return originalDatas
                    .Where(d => !((MailType)d.ResData.type).IsImportantMail() && d.ResData.unread)
                    .Count();

            case FilterCategory.Character:
                return originalDatas
                    .Where(d => d.ResData.characterId == characterId && d.ResData.unread)
                    .Count();

            default:
                return 0;
        }
    }

    void setFilter(IngMailMenuNode node, FilterCategory category, long characterId = 0)
    {
        node.Button.AddTapSE();
        node.Button.onClick.AddListener(() =>
        {
            reload(category, characterId);
            toggleList();
        });
    }

    /// <summary>
    /// This does nothing before the first MakeList, because the menu nodes and the data do not
    /// exist yet.
    /// </summary>
    public void UpdateMailStatus(long targetId, bool toGuard, bool toRead)
    {
        if (!isInitialized)
            return;

        // Every mail with the matching id is updated, though the read flag is set only when toRead
        // is true. The guard state is always overwritten with toGuard.
        updateMailStatus(originalDatas, targetId, toGuard, toRead);        
        for (int i = 0; i < menuNodeList.Count; i++)
        {
            var node = menuNodeList[i];
            node.UpdateNewMailNum(getFilteredNewMailNum(node.Category, node.CharacterId));
        }

        if (OnUpdateData != null)
            OnUpdateData(originalDatas);
    }

    void updateMailStatus(List<IngMailListData> dataList, long targetId, bool toGuard, bool toRead)
    {
        foreach (var data in dataList)
        {
            if (data.ResData.mailId == targetId)
            {
                if (toRead)
                    data.ResData.SetToRead();
                data.ResData.ToggleGuard(toGuard);
            }
        }
    }

    void connectSetAllRead(Action callback)
    {
        var mailIds = originalDatas
                .Where(d => d.ResData.unread)
                .Select(d => d.ResData.mailId)
                .ToArray();

        // 0件なら通信しない
        if (mailIds.Length == 0)
        {
            callback();
            return;
        }

        var request = ApiClient.Instance.MakeRequest<ResIngMailSetbundle>(
            new ListParam<long>("mailId", mailIds),
            new StringParam<long>("unread", 0));

        request.OnSuccess += res =>
        {
            foreach (var mail in res.mailList)
            {
                // Mails the server returns are marked read and take the server's guard value. Menu
                // unread counts are not refreshed here, unlike in UpdateMailStatus.
                updateMailStatus(originalDatas, mail.mailId, mail.guard, true);
            }

            if(OnUpdateData != null)
                OnUpdateData(originalDatas);

            // The callback runs only on success; on failure it is never called.
            callback();
        };

        StartCoroutine(request.Connect());
    }
}

public static class FilterCategoryExtension
{
    public static string GetName(this IngMailListManager.FilterCategory cateogry, long characterId = 0)
    {
        switch (cateogry)
        {
            case IngMailListManager.FilterCategory.All:
                return MessageManager.GetMessage(MessageID.IngMailMenuAll);
            case IngMailListManager.FilterCategory.Character:
                return CharacterMaster.GetByPK(characterId).CharacterName;
            default:
                return string.Empty;
        }
    }
}

public static class IngMailTypeExtension
{
    /// <summary>
    /// 重要メールかどうか判定
    /// </summary>
    public static bool IsImportantMail(this IngMailListManager.MailType type)
    {
        switch (type)
        {
            case IngMailListManager.MailType.PersonalLevelUp:
            case IngMailListManager.MailType.CardGet:
                return true;
            default:
                return false;
        }
    }
}
