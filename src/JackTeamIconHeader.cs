/*
 * Swaps the header's colour and icon sprites to the team's, using teamId directly as the index
 * into both sprite arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackTeamIconHeader : MonoBehaviour
{
    [SerializeField] private Sprite[] headerTeamColorSprites;
    [SerializeField] private Sprite[] headerTeamIconSprites;
    [SerializeField] private Image headerTeamColor;
    [SerializeField] private Image headerTeamIcon;

    /// <summary>
    /// プレイヤー色によってヘッダー色を入れ替えるの処理
    /// </summary>
    public void SetHeader(long teamId)
    {
        headerTeamColor.sprite = headerTeamColorSprites[teamId];
        headerTeamIcon.sprite = headerTeamIconSprites[teamId];
    }
}
