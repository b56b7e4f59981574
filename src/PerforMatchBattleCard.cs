/*
 * One card slot in a unit panel. It is filled either from the player's own card or from a rival
 * card, keeps its stats, and sends taps to the owning panel's UpdateSelectUnit with true for the
 * player and false for the rival. It draws three overlays: a numbered selection frame, a search
 * frame and a pulsing compatibility frame. Both the selection frame and the search frame hide the
 * rarity icon. BlackOutImage disables tapping and keeps the compatibility frame off.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerforMatchBattleCard : MonoBehaviour
{
    /// <summary>
    /// These values are set only through setCommonData and the two Initialize methods.
    /// </summary>
    public long Atk { get; private set; }
    public long Hp { get; private set; }
    public long CardId { get; private set; }
    public long UserCardId { get; private set; }
    public bool IsSelected { get; private set; }
    public string Name { get; private set; }

    [SerializeField]
    CardIcon icon;

    [SerializeField]
    Button button;

    [SerializeField]
    Image selectedFrame;

    [SerializeField]
    Sprite[] selectNumSprites;

    [SerializeField]
    Image searchFrame;

    [SerializeField]
    Image effectFrame;

    [SerializeField]
    Sprite[] effectSprites;

    /// <summary>
    /// The values are used as indices into effectSprites: effective selects slot 0 and ineffective
    /// selects slot 1.
    /// </summary>
    public enum EffectType
    {
        effective,
        ineffective,
    }

    /// <summary>
    /// Set by BlackOutImage and cleared again by setCommonData; while it is set, UpdateEffectFrame
    /// hides the effect frame.
    /// </summary>
    bool isBlackOut;

    PerforMatchBattleUnitPanel.User userType;
    PerforMatchBattleUnitPanel unitPanel;

    /// <summary>
    /// プレイヤーユニット情報でデータを初期化
    /// </summary>
    /// <param name="unitCard"></param>
    /// <param name="panel"></param>
    public void InitializeForPlayer(NetworkModel.UnitCard unitCard, PerforMatchBattleUnitPanel panel)
    {
        var userCard = unitCard.UserCard;
        unitPanel = panel;
        userType = PerforMatchBattleUnitPanel.User.Player;
        UserCardId = unitCard.userCardId;

        button.onClick.AddListener(() => {
            SoundManager.Instance.PlaySE(SE.ButtonTap);
            unitPanel.UpdateSelectUnit(this, true);
        });
        this.setCommonData(userCard.Master, userCard.atk, userCard.hp, userCard.cardId);
    }

    /// <summary>
    /// ライバルユニット情報でデータを初期化
    /// </summary>
    /// <param name="card"></param>
    /// <param name="panel"></param>
    public void InitializeForRival(NetworkModel.TeamBattleRivalUnitCard card, PerforMatchBattleUnitPanel panel)
    {
        userType = PerforMatchBattleUnitPanel.User.Rival;
        unitPanel = panel;
        // Rival cards have no user card of this player, so -1 is stored.
        UserCardId = -1;

        button.onClick.AddListener(() => {
            SoundManager.Instance.PlaySE(SE.ButtonTap);
            unitPanel.UpdateSelectUnit(this, false);
        });

        // Rival data carries only the card id, so the master is looked up here; the player path
        // reads it from its user card instead.
        var master = CardMaster.GetByPK(card.cardId);
        this.setCommonData(master, card.atk, card.hp, card.cardId);
    }

    /// <summary>
    /// ユーザ情報以外に共通で必要なデータを初期化
    /// </summary>
    /// <param name="master">情報を反映させるためのマスターデータ</param>
    /// <param name="atk"></param>
    /// <param name="hp"></param>
    /// <param name="cardId"></param>
    void setCommonData(CardMaster master, long atk, long hp, long cardId)
    {
        Atk = atk;
        Hp = hp;
        CardId = cardId;
        IsSelected = false;
        isBlackOut = false;
        Name = master.CardName;
        this.icon.SetData(master);

        // Each serialized sprite is replaced by a loaded texture named after it plus ".png" when
        // that file exists. Loading is asynchronous, and the callback writes into the array slot
        // later.
        for (int i = 0; i < effectSprites.Length; i++)
        {
            var tex = effectSprites[i];
            // A for-loop variable is shared across iterations, so it is copied here to keep the
            // callback writing to this iteration's slot.
            var index = i;
            if (ResourceManager.Instance.FileExists(tex.name + ".png"))
            {
                ResourceManager.Instance.LoadTexture(tex.name + ".png", (Texture2D texture) => {
                    effectSprites[index] = texture.ToSprite();
                });
            }
        }

        // The search frame is swapped in the same way, using its current sprite's name.
        var fileName = searchFrame.sprite.name;
        if (ResourceManager.Instance.FileExists(fileName + ".png"))
        {
            ResourceManager.Instance.LoadTexture(fileName + ".png", (Texture2D texture) => {
                searchFrame.sprite = texture.ToSprite();
            });
        }
    }

    public void BlackOutImage()
    {
        button.enabled = false;
        this.icon.SetBlackOut();
        isBlackOut = true;
    }

    /// <summary>
    /// 選択時にフレームを点灯表示
    /// </summary>
    /// <param name="selectedNum">選択順</param>
    public void ShowSelectFrame(int selectedNum)
    {
        this.icon.ToggleRarityIcon(false);
        selectedFrame.gameObject.SetActive(true);
        // selectedNum is a zero-based index into selectNumSprites; for example, the group passes 0
        // for a card that is first in its round.
        selectedFrame.sprite = selectNumSprites[selectedNum];
        IsSelected = true;
    }

    /// <summary>
    /// 非選択時にフレームを消灯
    /// </summary>
    public void HideSelectFrame()
    {
        this.icon.ToggleRarityIcon(true);
        selectedFrame.gameObject.SetActive(false);
        IsSelected = false;
    }

    /// <summary>
    /// エフェクトが有効なユニットの外枠をアクティブ
    /// </summary>
    public void ShowSearchFrame()
    {
        this.icon.ToggleRarityIcon(false);
        searchFrame.gameObject.SetActive(true);
    }

    public void HideSearchFrame()
    {
        // The rarity icon stays hidden while the selection frame is showing.
        if (!IsSelected)
        {
            this.icon.ToggleRarityIcon(true);
        }
        searchFrame.gameObject.SetActive(false);
    }

    public void UpdateEffectFrame(LiveCardType type)
    {
        if (isBlackOut)
        {
            this.effectFrame.gameObject.SetActive(false);
            return;
        }
        // Compatibility comes from the card's master for the given live type; Good and Bad each
        // show their sprite with a pulse, and None hides the frame.
        var master = CardMaster.GetByPK(CardId);
        var compatibility = master.CardTypeMaster.GetCardCompatibility(type);
        switch (compatibility)
        {
            case CardCompatibility.None:
                this.effectFrame.gameObject.SetActive(false);
                break;
            case CardCompatibility.Good:
                this.effectFrame.gameObject.SetActive(true);
                this.effectFrame.sprite = effectSprites[(int)EffectType.effective];
                // Alpha goes from 0 to 1 and back (ping-pong) over 0.8 s per half cycle, with no
                // delay.
                this.EffectFrameAnimation(0.8f, 0, 0, 1);
                break;
            case CardCompatibility.Bad:
                this.effectFrame.gameObject.SetActive(true);
                this.effectFrame.sprite = effectSprites[(int)EffectType.ineffective];
                this.EffectFrameAnimation(0.8f, 0, 0, 1);
                break;
        }
    }

    /// <summary>
    /// エフェクトフレームアニメ
    /// </summary>
    public void EffectFrameAnimation(float duration, float delay, float from, float to)
    {
        // Every iTween on this card's object is stopped first, so repeated calls do not stack
        // pulses.
        iTween.Stop(this.gameObject);
        // If the frame is inactive, no tween starts and its alpha is left as it was.
        if (effectFrame.gameObject.activeInHierarchy)
        {
            // The start alpha is applied right away so the frame shows it during any delay.
            SetValue(from);
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", from,
                "to", to,
                "time", duration,
                "loopType", iTween.LoopType.pingPong,
                "easetype", iTween.EaseType.easeInOutCubic,
                "onupdate", "SetValue",
                "delay", delay,
                "onupdatetarget", this.gameObject
            ));
        }
    }

    /// <summary>
    /// エフェクトフレームのアルファ値を設定
    /// </summary>
    void SetValue(float alpha)
    {
        // Only alpha changes. iTween calls this method by the name "SetValue", so renaming it
        // breaks the pulse.
        this.effectFrame.color = new Color(
            this.effectFrame.color.r,
            this.effectFrame.color.g,
            this.effectFrame.color.b,
            alpha
        );
    }

    public void HideEffectFrame()
    {
        iTween.Stop(this.gameObject);
        this.effectFrame.gameObject.SetActive(false);
    }
}
