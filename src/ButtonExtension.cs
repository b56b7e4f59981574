/*
 * Extension helpers for UI buttons that swap individual state sprites and attach click listeners
 * which play sound effects through SoundManager. The Add methods return the button so calls can be
 * chained.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class ButtonExtension {

    /// <summary>
    /// Kept as one shared delegate instance so that RemoveTapSE can find and remove it. Listeners
    /// added with an explicit se, or by AddCancelSE, are separate lambdas that RemoveTapSE does not
    /// remove.
    /// </summary>
    private static readonly UnityAction playTapSE = () => SoundManager.Instance.PlaySE(SE.ButtonTap);

    public static void ChangeSpriteState(this Button button, Sprite pressed = null, Sprite disabled = null, Sprite highlighted = null) {
        // SpriteState is a struct, so it is copied, edited and assigned back; a null argument
        // leaves that state's sprite unchanged.
        var spriteState = button.spriteState;
        if (pressed != null) spriteState.pressedSprite = pressed;
        if (disabled != null) spriteState.disabledSprite = disabled;
        if (highlighted != null) spriteState.highlightedSprite = highlighted;
        button.spriteState = spriteState;
    }

    /// <summary>
    /// Plays se on tap (the tap sound when none is given) and returns the button for chained calls.
    /// </summary>
    public static Button AddTapSE(this Button button, SE? se = null) {
        if (se.HasValue) {
            var sound = se.Value;
            button.onClick.AddListener(() => SoundManager.Instance.PlaySE(sound));
        } else {
            button.onClick.AddListener(playTapSE);
        }
        return button;
    }

    public static void RemoveTapSE(this Button button) {
        button.onClick.RemoveListener(playTapSE);
    }

    public static Button AddCancelSE(this Button button) {
        button.onClick.AddListener(() => SoundManager.Instance.PlaySE(SE.ButtonCancel));
        return button;
    }
}
