/*
 * Activates and sets up one multi-panic live place button. It queues the place's top image and
 * appends the names of the place's one or two panic rules to the label. On tap it selects the
 * multi-panic category, stores the place id in the session and opens song select.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using NetworkModel;
public class MultiPanicLiveTopButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Text text;
    public void Initialize(TaskQueue task, ExlivePanicRuleMaster place)
    {
        this.gameObject.SetActive(true);
        task.EnqueueLoadTexture(place.TopNodePath, tex =>
        {
            button.image.sprite = tex.ToSprite();
        });
        // The label is appended to, not replaced, so any text already in the label is kept before
        // the rule name.
        text.text += NnlivePanicMaster.GetByPK(place.RuleId1).Name;
        // A RuleId2 of 0 leaves the label with only the first rule's name.
        if (place.RuleId2 != 0)
            text.text += "\n-" + NnlivePanicMaster.GetByPK(place.RuleId2).Name;
        button.onClick.AddListener(() =>
        {
            LiveStageSongSelectStatus.UpdateCategory(ChartCategory.MultiPanic);
            Player.Instance.SetSession(SessionKey.LiveStagePlaceId, place.Id);
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.SongSelect);
        });
        button.AddTapSE();
    }
}
