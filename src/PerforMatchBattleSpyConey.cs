/*
 * Drives the button for a scouting item with a fixed item id and shows the owned count. On tap it
 * either offers a trip to the shop when none are left, or asks for confirmation and sends a use
 * request for the current battle. A successful reply updates the player's items and the count.
 * When the reply says the scope took effect, input is blocked while this UI fades and slides away.
 * iTween then calls showRivalStatus by name; after a short delay it passes the rival order from
 * the stored reply to the rival panel and runs the callback that releases input and hides this
 * object.
 */
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 遠視スコープのUI.
/// </summary>
public class PerforMatchBattleSpyConey : MonoBehaviour
{
    /// <summary>遠視スコープのSpyConeyId.</summary>
    const long SpyConeyId = 41;

    /// <summary>スコープの表示フェードの秒数.</summary>
    const float ConeyFadeTime = 1.3f;

    /// <summary>スコープの移動値（Heightを前提に値は指定）.</summary>
    const float ConeyMovePosX = 65.0f;

    /// <summary>敵ステータスの表示フェードの秒数.</summary>
    const float StatusFadeTime = 0.5f;

    /// <summary>敵ステータスの移動値（Heightを前提に値は指定）.</summary>
    const float StatusyMovePosX = 300.0f;

    /// <summary>演出待ち時間.</summary>
    const float DelayTime = 0.2f;

    /// <summary>遠視スコープの背景の黒枠.</summary>
    [SerializeField]
    ImageString blackFrameText;

    /// <summary>所持する遠視スコープの数.</summary>
    [SerializeField]
    ImageString numText;

    /// <summary>遠視スコープの使用する.</summary>
    [SerializeField]
    Button button;

    /// <summary>対戦相手の部隊ステータス.</summary>
    [SerializeField]
    PerforMatchBattleUnitPanel rivalPanel;

    /// <summary>対戦相手のモバイル用ステータスパネル.</summary>
    [SerializeField]
    GameObject rivalStatusPanel;

    /// <summary>遠視スコープのテキスト.</summary>
    [SerializeField]
    Image textSpyCony;

    /// <summary>遠視スコープのテキスト.</summary>
    [SerializeField]
    Sprite[] textSpyConySprites;

    /// <summary>現在いるバトルID.</summary>
    private long battleId;

    /// <summary>アイテムの数.</summary>
    private long itemNum;

    /// <summary>サーバーから返ってくる遠視スコープの対戦相手のステータス.</summary>
    private ResTeamBattleItem res;

    /// <summary>
    /// 遠視スコープの初期化.
    /// </summary>
    /// <param name="status">所持するチーム・アイテムの情報.</param>
    /// <param name="battleId">現在いるバトルID.</param>
    /// <param name="rivalTeamType">対戦相手のチームタイプ.</param>
    public void Initialize(TeamBattleUserStatus status, long battleId, long rivalTeamType)
    {
        this.battleId = battleId;
        // The item entry is looked up once and captured by the popups below for its name.
        var item = status.userItemList.FirstOrDefault(i => i.itemId == SpyConeyId);
        // The count comes from the player's stored items, not from the status list, and is tracked
        // locally from here on.
        this.itemNum = Player.Instance.GetItemNum(item.Master.ItemId);
        this.numText.SetText(this.itemNum);
        this.blackFrameText.Initialize(ImageString.Type.MyPageInformation);
        // The frame text is zero-padded to two digits, so 5 becomes "05".
        this.blackFrameText.SetText(this.itemNum.ToString("D2"));
        this.button.AddTapSE();
        this.button.onClick.AddListener(() =>
        {
            if (this.itemNum <= 0)
            {
                // With no items left, the popup offers to open the shop on its event item
                // category. Yes clears the back parameter and sets a session flag before loading
                // the shop.
                BasePopUp<SimplePopup>.CreateInstance(popup =>
                {
                    popup.AddTitle(null);
                    popup.AddTopInformation(MessageID.NoItemGoShop, item.Master.ItemName);
                    popup.AddButton(
                        MessageID.ButtonLabelYes,
                        () =>
                        {
                            SceneManager.Instance.ChangeBackParameter(null);
                            Player.Instance.SetSession(SessionKey.DisableMypageButton, true);
                            var param = new ShopLoadParameter(ItemCategory.EventItem, null);
                            SceneManager.Instance.LoadScene(Scene.Shop, param);
                        },
                        MessageID.ButtonLabelNo,
                        null);
                });
            }
            else
            {
                BasePopUp<SimplePopup>.CreateInstance(popup =>
                {
                    popup.AddTopInformation(MessageID.SelectItemUseConfirm, item.Master.ItemName);
                    popup.AddButton(
                        MessageID.ButtonLabelYes,
                        () =>
                        {
                            this.connectUseItem();
                        },
                        MessageID.ButtonLabelNo,
                        null);
                });
            }
        });
        // Team types are 1-based, so type 1 selects the first sprite.
        this.textSpyCony.sprite = this.textSpyConySprites[rivalTeamType - 1];
    }

    /// <summary>
    /// アイテム使用時の通信処理.
    /// </summary>
    private void connectUseItem()
    {
        var request = Donuts.Common.SingletonBase<ApiClient>.Instance.MakeRequest<ResTeamBattleItem>(
            new StringParam<long>("itemId", SpyConeyId),
            new StringParam<long>("battleId", this.battleId));
        request.OnSuccess += res =>
        {
            // Kept for showRivalStatus, which runs after the hide animation and reads the rival
            // order from this reply.
            this.res = res;
            Player.Instance.AddItems(res.userItemList);
            // The shown count drops locally by one for each successful use.
            this.itemNum--;
            this.numText.SetText(this.itemNum);
            this.blackFrameText.SetText(this.itemNum.ToString("D2"));

            // Without this flag, only the count changes; the rival panel is not updated.
            if (res.teamBattleItemStatus.isHackingScope)
            {
                // Input stays blocked until the callback passed to hideConey runs at the end of
                // the whole sequence.
                InputBlocker.Instance.Block();
                SoundManager.Instance.PlaySE(SE.UseItem);
                this.hideConey(() => {
                    InputBlocker.Instance.Release();
                    this.gameObject.SetActive(false);
                });
            }
        };
        StartCoroutine(request.Connect());
    }

    /// <summary>
    /// 遠視スコープの表示を消す演出.
    /// </summary>
    private void hideConey(System.Action callback)
    {
        // 不透明から透明にフェードする
        var config = new CanvasRendererFadeConfig(1.0f, 0.0f, ConeyFadeTime, this);
        // Passing true includes renderers on inactive children, so hidden parts fade too.
        var renderers = GetComponentsInChildren<CanvasRenderer>(true);
        renderers.ForEach(t =>
        {
            t.FadeAlpha(config);
        });

        // Moves the object 65 along x in the same 1.3 seconds as the fade. On completion, iTween
        // sends a message naming showRivalStatus to this object with the callback as its argument,
        // so renaming that method breaks the chain.
        iTween.MoveAdd(
            this.gameObject,
            iTween.Hash(
                "x", ConeyMovePosX,
                "time", ConeyFadeTime,
                "easetype", iTween.EaseType.easeOutSine,
                "oncomplete", "showRivalStatus",
                "oncompletetarget", this.gameObject,
                "onCompleteParams", callback
                ));
    }

    /// <summary>
    /// 対戦相手のステータスを表示する.
    /// </summary>
    private void showRivalStatus(System.Action callback)
    {
        // Waits 0.2 seconds after the slide before revealing the rival order.
        StartCoroutine(GameUtility.WaitSeconds(() =>
        {
            rivalPanel.SetRivalOrder(res.teamBattleItemStatus.teamBattleRivalUnitOrderList);
            callback();
        }, DelayTime));
    }

    /// <summary>
    /// 演出の終了を報告するコールバックを呼ぶ.
    /// </summary>
    /// <param name="callback">演出の終了を報告するコールバック.</param>
    private void finishAnimation(System.Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
