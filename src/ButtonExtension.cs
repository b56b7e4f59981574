using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class ButtonExtension {

    /// <summary>
    /// Held in one static field so RemoveTapSE can detach the same delegate instance that AddTapSE
    /// attached.
    /// </summary>
    private static readonly UnityAction playTapSE = () => SoundManager.Instance.PlaySE(SE.ButtonTap);

    /// <summary>
    /// Null arguments leave that sprite unchanged; the struct is copied, edited and written back
    /// because spriteState is a value type.
    /// </summary>
    public static void ChangeSpriteState(this Button button, Sprite pressedSprite = null, Sprite disabledSprite = null, Sprite highlightedSprite = null) {
        var spriteState = button.spriteState;
        if (pressedSprite != null) spriteState.pressedSprite = pressedSprite;
        if (disabledSprite != null) spriteState.disabledSprite = disabledSprite;
        if (highlightedSprite != null) spriteState.highlightedSprite = highlightedSprite;
        button.spriteState = spriteState;
    }

    public static void AddTapSE(this Button button) {
        button.onClick.AddListener(playTapSE);
    }

    public static void RemoveTapSE(this Button button) {
        button.onClick.RemoveListener(playTapSE);
    }

    /// <summary>
    /// Each call adds a fresh lambda, so this listener cannot be removed the way the tap sound can.
    /// </summary>
    public static void AddCancelSE(this Button button) {
        button.onClick.AddListener(() => SoundManager.Instance.PlaySE(SE.ButtonCancel));
    }
}
