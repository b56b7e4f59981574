/*
 * Binds the game option controls to the Game section of an Option. Initialize copies each stored
 * value into its control and keeps the section, and Save later writes every control's value back
 * into it, so Initialize must come first.
 */
using UnityEngine;

public class OptionGamePanel : OptionPanel
{
    [SerializeField]
    OptionItemName userName;
    [SerializeField]
    OptionItemToggleButton textSpeed;
    [SerializeField]
    OptionAutoSellButton autoSellScoutBattle;
    [SerializeField]
    OptionAutoSellButton autoSellGacha;
    [SerializeField]
    OptionItemToggleButton autoSellRemoveTarget;
    [SerializeField]
    OptionItemToggleButton autoLockTarget;

    GameOption option;

    public override void Initialize(Option o)
    {
        option = o.Game;
        Category = OptionCategory.Game;
        userName.Initialize(option.UserName);
        textSpeed.Initialize(option.TextSpeed);
        // The scout battle control is bound to the AutoSellStoryBattle setting.
        autoSellScoutBattle.Initialize(option.AutoSellStoryBattle);
        autoSellGacha.Initialize(option.AutoSellGacha);
        autoSellRemoveTarget.Initialize(option.AutoSellRemoveTarget);
        autoLockTarget.Initialize(option.AutoLockTarget);
    }

    public override void Save()
    {
        option.UserName = userName.Value;
        option.TextSpeed = textSpeed.Value;
        option.AutoSellStoryBattle = autoSellScoutBattle.Value;
        option.AutoSellGacha = autoSellGacha.Value;
        option.AutoSellRemoveTarget = autoSellRemoveTarget.Value;
        option.AutoLockTarget = autoLockTarget.Value;
    }
}
