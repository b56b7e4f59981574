/*
 * Shows one lesson as a sticky note with a name image by character id, the start date and a
 * start-end time range. Each time it is enabled, it plays its show animation and starts hovering
 * after a random delay.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ING付箋
/// </summary>
public class IngHomeSticky : MonoBehaviour
{
    const float MaxWaitTime = 0.3f;

    [SerializeField]
    RawImage charName;

    [SerializeField]
    Text day;
    
    [SerializeField]
    Text hour;

    [SerializeField]
    Hoverer hoverer;

    [SerializeField]
    Animation showAnim;

    public void SetData(NetworkModel.LessonInfo data, TaskQueue task)
    {
        long charaID = data.character.characterId;
        CharacterMaster item = CharacterMaster.GetByPK(charaID);
        // The id is zero padded to three digits, so id 7 loads ing_fusen_name_007.png.
        task.EnqueueLoadTexture(string.Format("ing_fusen_name_{0:D3}.png", charaID), (t) => { charName.texture = t; });
        day.text = GameUtility.UnixTimetoDateString((int)data.startTime, "M/d");
        string startTime = GameUtility.UnixTimetoDateString((int)data.startTime, "HH:mm");
        string endTime = GameUtility.UnixTimetoDateString((int)data.endTime, "HH:mm");
        hour.text = startTime + "-" + endTime;
    }

    void OnEnable()
    {
		showAnim.PlayDefault ();
        // A random delay of 0 to 0.3 seconds keeps several stickies from hovering in step.
        StartCoroutine(GameUtility.WaitSeconds(() =>
        {
            hoverer.StartHover();
        }, UnityEngine.Random.Range(0, MaxWaitTime)));
    }
}
