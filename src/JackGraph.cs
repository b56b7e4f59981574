/*
 * Draws one team's bar in the popularity graph: bar height, rank badge, and a randomly picked
 * character of the team shown happy or sad. The character texture is loaded through the caller's
 * TaskQueue and applied in the queued callback.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JackGraph : MonoBehaviour
{
    private const float UnitSize = 7f;
    private const int MaxCount = 18;
    private const float CharacterScale = 0.85f;

    [SerializeField] private int teamId;
    [SerializeField] private RectTransform graph;
    [SerializeField] private Image rankImage;
    [SerializeField] private Sprite[] rankSprites;
    [SerializeField] private RawImage character;
    [SerializeField] private Animation animation;

    public Animation Animation { get { return animation; } }

    public void SetData(TaskQueue task, float rate, int rank, bool isHappy)
    {
        gameObject.SetActive(true);
        // The height grows by round(18 × rate) units of 7, with a minimum of one unit. A rate of
        // 0.5 gives 9 units, or 63, and a rate of 0 still gives 7.
        graph.AddSizeDeltaY(Mathf.Max(1, Mathf.Round(MaxCount * rate)) * UnitSize);
        rankImage.sprite = rankSprites[rank];
        rankImage.SetNativeSize();
        var characters = MasterBase<JackCharacterMaster>.FindAll(c => c.TeamId == teamId).ToList();
        var characterId = characters[Random.Range(0, characters.Count)].CharacterId;
        string emotion = isHappy ? "_happy" : "_sad";
        string characterFileName = "character_sd_" + characterId.ToString("D2") + emotion + ".png";
        task.EnqueueLoadTexture(characterFileName, (tex) =>
        {
            character.texture = tex;
            character.SetNativeSize();
            if (isHappy && rank > 0) character.transform.SetLocalScale(CharacterScale);
        });
    }
}
