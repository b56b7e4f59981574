/*
 * Shared base for PerforMatch scenes. It fixes the design flags and BGM and exposes the common
 * server data kept in the player session.
 */
using Donuts;
using Donuts.Common;
using NetworkModel;
using UnityEngine.UI;
using UnityEngine;

public class PerforMatchSceneBase : SceneBase
{
    [SerializeField]
    protected NewReturner newReturner;

    [SerializeField]
    private Image unitTypeIcon;

    [SerializeField]
    private Sprite[] typeIcon;

    protected override bool isOldDesign{
        get {
            return false;
        }
    }

    protected override bool hasBackBtn{
        get {
            return false;
        }
    }

    protected override bool hasTriangles{
        get {
            return false;
        }
    }

    protected override BgmID bgm
    {
        get
        {
            return BgmID.PerforMatch;
        }
    }

    protected override string backgroundByFileName
    {
        get
        {
            // When a stored play status exists, its background wins over the one in the session
            // data.
            var playStatus = PerforMatchPlayStatus.Instance;
            return playStatus == null ? commonData.backGroundName : playStatus.BgFileName;
        }
    }

    /// <summary>
    /// Team ids index typeIcon from 1, so team 1 uses typeIcon[0]. The default -1 means the user's
    /// own team from the common data.
    /// </summary>
    protected void setupUnitTypeIcon(long teamId = -1)
    {
        // 後からアイコンが表示する場所は増えたので、NULLチェック
        if (unitTypeIcon != null)
        {
            // 引数に渡されていないなら共通データから取得
            if (teamId == -1)
                teamId = commonData.teamBattleUserStatus.team;

            unitTypeIcon.sprite = typeIcon[teamId - 1];
        }
    }

    protected ResTeamBattleMain commonData
    {
        get
        {
            // The read uses delete: false so the data stays in the session for later scenes and
            // repeated reads.
            return Player.Instance.GetSession<ResTeamBattleMain>(SessionKey.PerforMatchCommonData, delete: false);
        }
        set
        {
            Player.Instance.SetSession(SessionKey.PerforMatchCommonData, value);
        }
    }
}
