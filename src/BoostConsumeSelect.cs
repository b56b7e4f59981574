/*
 * Sets up the choice shown before a battle. It displays the remaining boost count, and the
 * free-battle button always starts a battle without consuming a boost. A second button either
 * starts a battle that consumes a boost or, when none are left, opens recovery.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ブーストを消費するかを選択する
/// </summary>
public class BoostConsumeSelect : MonoBehaviour
{
    [SerializeField]
    private Text pointChangeText;

    [SerializeField]
    private Button consumeBattleButton;

    [SerializeField]
    private Button freeBattleButton;

    [SerializeField]
    private Button recoveryButton;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(long currentBoost, Action<bool> onStartBattle, Action onSelectRecovery)
    {
        // Zero and negative counts are both treated as having no boost, which shows the recovery
        // button instead of the consume button.
        bool hasCurrentBoost = currentBoost > 0;

        pointChangeText.text = string.Format("あと {0} 回", currentBoost);

        // 参加ポイントを消費する際のイベントを登録
        freeBattleButton.AddTapSE();
        // onStartBattle receives false here and true from the consume button, so the flag says
        // whether a boost is spent.
        freeBattleButton.onClick.AddListener(
            () => onStartBattle(false)
            );

        
        // ブースト回数が存在する場合と存在しない場合でボタンを分ける
        if (hasCurrentBoost)
        {
            consumeBattleButton.AddTapSE();
            consumeBattleButton.gameObject.SetActive(true);
            consumeBattleButton.onClick.AddListener(
                () => onStartBattle(true)
                );
        }
        else
        {
            recoveryButton.AddTapSE();
            recoveryButton.gameObject.SetActive(true);
            recoveryButton.onClick.AddListener(
                () => onSelectRecovery()
                );
        }

    }
}
