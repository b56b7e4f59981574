/*
 * Shared base for the player and enemy panels. It queues the team colors, stats, name, and the
 * card's name and illustration textures on a TaskQueue, and it replays the entrance tweens.
 * ShowAnimation blocks input until the last tween finishes, then releases input and runs the
 * callback.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class JackUnitBasePanel : MonoBehaviour
{
    [SerializeField]
    protected Color[] backTeamColors;

    [SerializeField]
    protected Image backTeamImage;

    [SerializeField]
    protected RawImage charaNameLogo;

    [SerializeField]
    protected RawImage chara;

    [SerializeField]
    protected Image statusFrameImage;

    [SerializeField]
    protected Sprite[] iconSprites;

    [SerializeField]
    protected Image icon;

    [SerializeField]
    protected Text atk;

    [SerializeField]
    protected Text hp;

    [SerializeField]
    protected Text userName;

    [SerializeField]
    protected FrameTween[] showAnimations;

    /// <summary>
    /// Adds one setup step and two texture loads to the queue; nothing is shown until the caller
    /// runs the queue.
    /// </summary>
    protected void initialize(TaskQueue task, JackUnitInfo info, long teamId)
    {
        task.Enqueue(() =>
        {
            // Team 0 keeps the prefab's colors and icon, and any other id indexes backTeamColors
            // and iconSprites directly.
            if (teamId != 0)
            {
                backTeamImage.color = backTeamColors[teamId];
                statusFrameImage.color = backTeamColors[teamId];
                icon.sprite = iconSprites[teamId];
            }
            atk.text = info.atk.ToString();
            hp.text = info.hp.ToString();
            userName.text = info.name;
            task.Next();
        });

        var cardId = info.cardId;
        var card = CardMaster.GetByPK(cardId);
        task.EnqueueLoadTexture(card.GetNameBGFileName(), tex =>
        {
            charaNameLogo.texture = tex;
        });
        task.EnqueueLoadTexture(card.GetStandUpIllustFileName(), tex =>
        {
            chara.texture = tex;
        });
    }

    public virtual void ShowAnimation(Action callback = null)
    {
        InputBlocker.Instance.Block();
        // Completion is taken only from the last tween in the array, and Last() throws if the
        // array is empty.
        var lastAnimation = showAnimations.Last();
        // Listeners from earlier calls are removed first, so a replay does not release input twice
        // or run stale callbacks.
        showAnimations.ForEach(t => t.OnShowFinish.RemoveAllListeners());
        lastAnimation.OnShowFinish.AddListener(() =>
        {
            InputBlocker.Instance.Release();
            if (callback != null)
            {
                callback();
            }
        });
        showAnimations.ForEach(t => t.ReplayTween());
    }
}
