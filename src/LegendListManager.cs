/*
 * Handles decide and pickup for legend rows. Deciding loads the pre-boss battle scene for that
 * legend, first playing its pre-battle scenario when scenarioFlg is set. Pickup changes the area
 * background and the popup's voice.
 */
using UnityEngine;
using Donuts;

public class LegendListManager : ListManagerBase<LegendListData, LegendScrollList>
{
    private AreaBGAnimation backAnimation;

    private AreaListPopupCommonPart popup;

    public override void OnDecide(LegendListData nodeData)
    {
        System.Action go = () =>
        {
            // 伝説勝負の準備か、その後の挑戦か・・・

            var parameter = new LegendPreBossBattleLoadParameter(nodeData.Data.legendId);

            SceneManager.Instance.LoadScene(Scene.PreBossBattle, parameter);
        };

        // シナリオがあるならば、その前にシナリオ
        if (nodeData.Data.scenarioFlg == true)
        {
            var master = LegendScenarioMaster.GetByLegendId(nodeData.Data.legendId, LegendScenarioType.PreBattle);
            // The popup is hidden once the player exists. The scene load is chained to the
            // player's Finish event, so it happens after the scenario.
            AdvPlayer.CreateInstance(master.GetFileName(), (player) =>
            {
                GetComponentInParent<AreaListPopup>().HideImmediately();
                player.AutoDestroy = false;
                player.Finish += go;
                player.Play(true, false, true, AdvPlayer.SkipType.HasRecollection);

            }, null);
        }
        else
        {
            go();
        }
    }

    public override void OnPickup(LegendListData nodeData)
    {
        // Both lookups are cached in fields after the first pickup.
        if(backAnimation == null)
        {
            backAnimation = FindObjectOfType<AreaBGAnimation>();
        }
        backAnimation.ChangeBackground(nodeData.Data.bgImageName); 

        if (popup == null)
        {
            popup = GetComponentInParent<AreaListPopupCommonPart>();
        }

        popup.SetVoiceMaster(nodeData.VoiceMaster);
    }
}
