/*
 * Fills debug dropdowns from master data, keeps the rank and score goal of the selected rank
 * toggle, and on play builds a private-lesson scene parameter and loads its scene. Start wires
 * every control once; startTestPlay then turns the dropdown indexes into a character id, lesson
 * key, difficulty and scene number.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mellarix.Models;
using Mellarix.Network;
using UnityEngine.UI;
using Entity = Mellarix.Models;
using UnityEngine.SceneManagement;

public class DebugPanelPrivateLesson : MonoBehaviour
{
    [SerializeField]
    private DebugPanel parent;
    [SerializeField]
    private Dropdown charSelector;
    [SerializeField]
    private Dropdown lessonSelectors;
    [SerializeField]
    private Dropdown difficultySelector;
    [SerializeField]
    private Button play;
    [SerializeField]
    private Toggle skip;
	[SerializeField]
	private ToggleGroup rankGroup;
	[SerializeField]
	private Toggle[] ranks;

    /// <summary>
    /// Character ids in the same order as the options Start adds to charSelector; startTestPlay
    /// indexes this array with the dropdown value.
    /// </summary>
    private int[] characterIds;
	private int rank;
	private int rankScore;
    
	public int Rank { get { return this.rank;} }
	public int RankScore { get { return rankScore;} }

    private void Start()
    {
        var characters = MasterBase<CharacterMaster>.Load().Where(m => m.SegmentId == 1).ToArray();
        this.characterIds = characters.Select(m => m.CharacterId).ToArray();
        this.charSelector.options.AddRange(characters.Select(m => new Dropdown.OptionData(m.FirstName)));

        var privateLesson = MasterBase<IngPrivateLessonMaster>.Load();
        this.lessonSelectors.options.AddRange(privateLesson.Select(m => new Dropdown.OptionData(m.Name)));

        this.skip.onValueChanged.AddListener((v) =>
        {
            DebugPanel.IsLessonSkip = v;
        });

        this.skip.isOn = DebugPanel.IsLessonSkip;

		// Toggle i gives rank i+1 and score goal 50+25i, so i=2 gives rank 3 and goal 100; the
		// per-iteration copies keep each closure from seeing the final loop index.
		for (int i = 0; i < ranks.Length; i++)
		{
			int tempRank = i+1;
			int rankScoreGoal = 50+i*25;
			this.ranks[i].onValueChanged.AddListener((isOn) =>
			{
				if(isOn)
				{
					rank = tempRank;
					rankScore = rankScoreGoal;
				}
			});

			ranks[i].isOn = !rankGroup.AnyTogglesOn();
		}

        this.play.onClick.AddListener(() =>
        {
            this.startTestPlay();
        });
    }

    private void startTestPlay()
    {
        this.parent.ToggleActive();

        var lesson = IngPrivateLessonMaster.GetByPK(this.lessonSelectors.value + 1);

        var param = new PrivateLessonGameSceneParam(lesson, this.characterIds[this.charSelector.value], -1, (PrivateLessonDifficulty)(this.difficultySelector.value + 1));

        // Lesson dropdown index 0 gives master key 1 and scene value 65; difficulty index 0 casts
        // to value 1.
        var scene = 65 + this.lessonSelectors.value;

        SceneManager.Instance.LoadScene((Scene)scene, param, false, true);
    }
}
