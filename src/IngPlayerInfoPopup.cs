/*
 * Player info popup whose close button is not set up automatically.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngPlayerInfoPopup : FlatPopup<IngPlayerInfoPopup>
{
    protected override void initialize()
    {
        // 閉じるボタンの自動設定を解除
        setCloseButton(false);
    }
}
