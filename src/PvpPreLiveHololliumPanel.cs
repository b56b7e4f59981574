/*
 * Lets the player choose how many event stars to spend on the next live, and lets them buy more
 * stars with recovery items. Each button selects a count, and showAnimation shows stars up to that
 * button and hides the rest. A charge through the base class's full or mini item buttons raises
 * the tracked star count, capped at the maximum. It then records the item in UseItemDic and plays
 * the charge effect on the newly gained star slots. The match manager later reads UseStarNum and
 * UseItemDic to build its start request.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class PvpPreLiveHololliumPanel : PvpChargerBase
{
    private const string TypeYou = "you";
    private const float MinFadeValue = 0.5f;

    [SerializeField]
    private Button[] hololliumButtons;
    [SerializeField]
    private PvpHololliumButton[] hololliumScripts;
    [SerializeField]
    private Image scoreUp;
    [SerializeField]
    private Sprite[] scoreUpSprites;
    [SerializeField]
    private UIFader[] startUiFader;
    [SerializeField]
    private Sprite offImage;
    [SerializeField]
    private Sprite onImage;

    private int curStarCount;
    private int oldStarCount;
    /// <summary>
    /// One more than the index of the last selected button, so pressing the third button makes this
    /// 3.
    /// </summary>
    public int UseStarNum { get; private set; }
    /// <summary>
    /// Maps an item id to the number of times it was used on this screen, and is incremented once
    /// for each charge.
    /// </summary>
    public AutoInitializeDictionary<long, int> UseItemDic { get; private set; }
    private RecoveryType recoveryType;

    private enum RecoveryType
    {
        Mini,
        Full,
    }

    public void Initialize(ResPvpUserEventStatusBase status, long customStarCount)
    {
        base.Initialize(status, 0, customStarCount);
        // Recreated on each Initialize, so item counts from an earlier initialization are dropped.
        UseItemDic = new AutoInitializeDictionary<long, int>();

        fullButton.onClick.AddListener(() =>
        {
            charge((long) ItemID.EventStarFull);
        });
        miniButton.onClick.AddListener(() =>
        {
            charge((long) ItemID.EventStarSmallHeal);
        });

        hololliumScripts.ForEach(s =>
        {
            s.Initialize();
        });
        // Showing the first star here is harmless, because the showAnimation(0) call below then
        // finds it already shown and leaves it alone.
        hololliumScripts.First().ShowStar();

        for (int i = 0; i < hololliumButtons.Length; i++)
        {
            // Copies the loop variable so each click handler captures its own button index, not
            // the final value of i.
            int index = i;
            hololliumButtons[index].onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SE.ButtonTap);
                showAnimation(index);
            });
        }

        // Only the first customStarCount buttons are switched on here. A count of -1 or 0 switches
        // none on, and the rest keep whatever state they already had.
        hololliumButtons.Take((int)customStarCount).ForEach(t =>
        {
            t.interactable = true;
        });
        scoreUp.gameObject.SetActive(true);
        
        curStarCount = UserStarCount;
        showAnimation(0);
    }

    private void stayImageOn()
    {
        // Runs as the callback once a slot's charge tween finishes, and sets the "on" sprite for
        // every slot whose star is currently shown.
        for (int i = 0; i < hololliumScripts.Length; i++)
        {
            if (hololliumScripts[i].IsShow)
            {
                hololliumOnImages[i].sprite = onImage;
            }
        }
    }

    private void showAnimation(int index)
    {
        UseStarNum = index + 1;

        int cnt = 0;
        // Shows stars 0 to index, then hides everything after them. For example, index 2 on five
        // slots shows stars 0, 1 and 2 and hides stars 3 and 4.
        for (; cnt < index + 1; cnt++)
        {
            hololliumScripts[cnt].ShowStar();
        }

        for (int i = cnt; i < hololliumScripts.Length; i++)
        {
            hololliumScripts[i].HideStar();
        }
        // Indexed by the same button index, so scoreUpSprites needs at least one entry per button.
        scoreUp.sprite = scoreUpSprites[index];
        updateButtonStatus(index);
    }

    

    private void setCharge(int newNum, int oldNum, System.Action callback)
    {
        var diffNum = newNum - oldNum;
        // Enables the first newNum buttons, then charges only the slots from oldNum up to newNum -
        // 1. For example, going from 2 to 4 enables buttons 0 to 3 and charges slots 2 and 3. When
        // diffNum is zero or negative, no slot is charged.
        hololliumButtons.Take(newNum).ForEach(t =>
        {
            t.interactable = true;
        });

        hololliumScripts.Skip(oldNum).Take(diffNum).ForEach(t =>
        {
            t.SetCharge(callback);
        });
    }

    private void updateButtonStatus(int onIndexes)
    {
        int cnt = 0;
        // Sets the "on" sprite for the selected slots 0 to onIndexes, and cnt ends one past the
        // last of them.
        hololliumOnImages.Take(onIndexes + 1).ForEach(img =>
        {
            img.sprite = onImage;
            cnt++;
        });

        for (int i = cnt; i < hololliumButtons.Length; i++)
        {
            // Among the later slots, only buttons that are enabled are switched to the "off"
            // sprite, so disabled slots keep the sprite they already had.
            if (hololliumButtons[i].interactable == true)
            {
                hololliumOnImages[i].sprite = offImage;
            }
        }
    }

    private void charge(long itemId)
    {
        recoveryType = itemId == (long)ItemID.EventStarSmallHeal ? RecoveryType.Mini : RecoveryType.Full;
        charge(itemId, (master) =>
        {
            SoundManager.Instance.PlaySE(SE.UseItem);
            // Saves the count from before the charge, so setCharge knows which slots are new.
            oldStarCount = curStarCount;
            var num = (itemId == (long)ItemID.EventStarFull ? itemFullNum : itemMiniNum);
            curStarCount += master.Effect;
            // Caps the count. For example, 3 stars plus an effect of 5 with a maximum of 5 gives
            // 5, not 8.
            if(curStarCount >= maxEventStar)
            {
                curStarCount = maxEventStar;
            }
            updateChargeItem(master, num);
        });
    }

    private void updateChargeItem(ItemMaster master, ImageString itemNum)
    {
        Player.Instance.ConsumeItem(master.ItemId, 1);
        updateUserStar(curStarCount);
        itemNum.SetText(Player.Instance.GetItemNum(master.ItemId));
        menu.SetActive(false);
        UseItemDic[master.ItemId]++;

        // Starts from oldStarCount and goes up to the base class's UserStarCount, once the star
        // count has been updated above.
        setCharge(UserStarCount, oldStarCount, stayImageOn);
    }

    public void StartStarFade()
    {
        startUiFader.ForEach(t =>
        {
            // Sets the lower alpha limit before each fader starts, so the fade runs between 0.5
            // and full rather than to transparent.
            t.MinFadeAlpha = MinFadeValue;
            t.StartFade();
        });
    }
}
