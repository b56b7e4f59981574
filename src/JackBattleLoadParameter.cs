/*
 * Carries the battle preparation response into the battle scene and writes itself as JSON under
 * JackBattleStatus. Only Data and EnemyIndex are marked as JsonField.
 */
using UnityEngine;
using Donuts.Datas;
using NetworkModel;

public class JackBattleLoadParameter : ISceneLoadParameter
{
    public JackBattleLoadParameter() { }

    public JackBattleLoadParameter(ResJackBattleUserPreparation data)
    {
        Data = data;
        Copier.CopyProperty(data.userStatus, Player.Instance.UserStatus);
        Save();
    }

    [JsonField] public ResJackBattleUserPreparation Data { get; private set; }
    [JsonField] public int EnemyIndex { get; set; }
    public JackEnemyInfo EnemyInfo { get { return Data.enemyInfoList[EnemyIndex]; } }
    /// <summary>
    /// IsUser is true when the enemy chosen by EnemyIndex carries user info.
    /// </summary>
    public bool IsUser { get { return EnemyInfo.userInfo != null; } }

    public void Save()
    {
        SaveManager.SetString(SaveKey.JackBattleStatus, Json.Stringify(this));
        SaveManager.Save();
    }
}
