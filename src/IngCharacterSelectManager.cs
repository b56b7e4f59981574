/*
 * On Start, fetches the training main data; only after the request succeeds does it build the
 * character list, set up lessons from the training list and ticket count, and queue the
 * slot-release popup as a task.
 */
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;

public class IngCharacterSelectManager : IngSceneBase
{
    [SerializeField]
    private IngCharacterSelectListManager listManager;

    protected override bool isOldDesign
    {
        get
        {
            return false;
        }
    }

    protected override Title firstViewId
    {
        get
        {
            return Title.IngCharacterSelect;
        }
    }

    private void Start()
    {
        var request = this.makeSceneRequest<ResIngTrainingMain>();
        request.OnSuccess += res =>
            {
                listManager.MakeList(res.characterList.ToList());

                // 強化が可能なキャラのリスト
                this.initializeForLesson(res.trainingList, (int)res.ticketNum);

                this.startTask(() =>
                    {
                        this.showSlotReleasePopup(res);
                    });
            };
        StartCoroutine(request.Connect());
    }
}
