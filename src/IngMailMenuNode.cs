/*
 * Drives one icon button in the mail menu strip. Initialize picks the icon: a fixed sprite per
 * category, or a texture loaded per character. It also gathers child CanvasRenderers for fading
 * and wires the slide-in tween's finish handler. Showing takes two calls in order:
 * PrepareShowAnimation decides whether the node is in view and sets the tween's start, then
 * PlayShowAnimation runs it. The button stays disabled while the node slides and is re-enabled
 * when the tween finishes. That is also when the blinkers start, if UpdateNewMailNum last reported
 * new mail for a non-All category.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Network;
using Donuts.Common;
using uTools;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

/// <summary>
/// メール一覧メニュー単体制御.
/// </summary>
public class IngMailMenuNode : MonoBehaviour
{
    [SerializeField]
    RectTransform baseRectTransform;
    [SerializeField]
    RectTransform scrollRectTransform;
    public IngMailListManager.FilterCategory Category { get; private set; }
    public long CharacterId { get; private set; }
    [SerializeField]
    Button button;
    public Button Button { get { return this.button; } }
    [SerializeField]
    Image icon;
    [SerializeField]
    uTweenPosition tween;
    [SerializeField]
    Sprite[] menuSprites;
    [SerializeField]
    Text newMailNum;
    [SerializeField]
    Image exclamation;
    [SerializeField]
    GameObject[] blinkers;
    const float BlinkFadeDuration = 0.4f;
    const float BlinkSpan = 2.0f;

    CanvasRendererFadeConfig fadeOutConfig;
    List<CanvasRenderer> renders = new List<CanvasRenderer>();
    public bool IsInMask { get; private set; }

    bool hasNewMail = false;

    public void Initialize(IngMailListManager.FilterCategory category, long characterId = 0)
    {
        this.Category = category;
        this.CharacterId = characterId;
        if (category != IngMailListManager.FilterCategory.Character)
        {
            // The category's enum value indexes menuSprites, so the array must be ordered to match
            // FilterCategory.
            this.icon.sprite = this.menuSprites[(int)category];
        }
        else
        {
            // The id is zero-padded to three digits, so character 7 loads "mail_icon_007.png". The
            // sprite is assigned whenever the load callback runs.
            ResourceManager.Instance.LoadTexture(string.Format("mail_icon_{0:D3}.png", this.CharacterId), t => {
                this.icon.sprite = t.ToSprite();
            });
        }

        this.tween.onFinished.AddListener(() =>
        {
            this.button.enabled = true;
            // The All node never blinks; it shows a count instead, as set in UpdateNewMailNum.
            if (this.Category != IngMailListManager.FilterCategory.All)
            {
                if (hasNewMail && this.gameObject.activeSelf)
                {
                    this.blinkers.ForEach(o => o.SetActive(true));
                }
            }
        });

        foreach (var obj in this.GetChildren(true))
        {
            var render = obj.GetComponent<CanvasRenderer>();
            if (render != null)
            {
                this.renders.Add(render);
            }
        }
        fadeOutConfig = new CanvasRendererFadeConfig(1, 0, 0.5f, this);

        button.onClick.RemoveAllListeners();
        // Non-All nodes are named from the character id, for example "Character12MailMenu", and
        // the All node uses the enum name. The name is set before SetButtons registers the button.
        this.button.name = (category != IngMailListManager.FilterCategory.All) ? "Character" + characterId + "MailMenu" : category.ToString();
        UnityAnalytics.SetButtons(new[] { this.button });
    }

    public void PrepareShowAnimation()
    {
        this.StopAllCoroutines();
        this.blinkers.ForEach(o => o.SetActive(false));

        // Example: an anchoredPosition.y of -300 with a scroll height of 500 gives y = 200, so the
        // tween runs from (0, -200, 0) to zero. At -600, y is -100, and the node is treated as
        // outside the mask and not animated.
        var y = this.baseRectTransform.anchoredPosition.y + this.scrollRectTransform.sizeDelta.y;
        this.IsInMask = (y >= 0);

        if (!this.IsInMask)
            return;

        this.button.enabled = false;

        this.tween.from = new Vector3(0, -y, 0);
        this.tween.to = Vector3.zero;
        // Places the icon at the same y as tween.from, so it starts there before the tween is
        // played.
        this.icon.rectTransform.SetAnchoredPositionY(-y);
    }

    public void PlayShowAnimation(float delay = 0f)
    {
        // Depends on IsInMask as set by PrepareShowAnimation. Nodes out of view keep their button
        // state and get no tween.
        if (!this.IsInMask)
            return;

        this.tween.delay = delay;
        this.tween.Replay(PlayDirection.Forward);
    }

    public void FadeOut()
    {
        for (int n = 0; n < renders.Count; n++)
        {
            // Inactive renderers are skipped here, while ResetAlpha restores every collected
            // renderer to 1, active or not.
            if (!this.renders[n].gameObject.activeSelf)
                continue;

            renders[n].FadeAlpha(fadeOutConfig);
        }
    }

    public void ResetAlpha()
    {
        for (int n = 0; n < renders.Count; n++)
        {
            renders[n].SetAlpha(1);
        }
    }

    public void UpdateNewMailNum(int mailNum)
    {
        bool isAllCategory = this.Category == IngMailListManager.FilterCategory.All;
        var back = this.exclamation.transform.parent.gameObject;

        // Example: the All node given 3 shows the number "3" and no exclamation, and a character
        // node given 3 shows the exclamation and no number. Given 0, the backing and both marks
        // are hidden. The flag also gates blinking when the tween finishes.
        this.hasNewMail = (mailNum > 0);
        back.SetActive(this.hasNewMail);
        this.exclamation.gameObject.SetActive(back.activeSelf && !isAllCategory && this.hasNewMail);
        this.newMailNum.gameObject.SetActive(back.activeSelf && isAllCategory && this.hasNewMail);
        if (isAllCategory)
            this.newMailNum.text = mailNum.ToString();
    }
}
