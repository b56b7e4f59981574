/*
 * Runs the rhythm-note half of a battle turn for two paired LiveBattlePlayer objects. Initialize
 * fills two queues with note types built from random weighted picks. Each frame, ManualUpdate
 * pulses the gears and fades the overlay in and out around StartBeat and EndBeat. On each beat in
 * that window it dequeues one note type and shows a note in a ring buffer. Pending notes are
 * graded and the results are handed to both players. noteIndex (next note to grade) and
 * nextShowNoteIndex (next free slot) are the two ends of that ring; the two ends being equal means
 * nothing is pending.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class LiveBattleNoteManager : MonoBehaviour {

  [SerializeField]
  private CanvasRenderer filter;

  [SerializeField]
  private CanvasRenderer[] topGears;

  [SerializeField]
  private CanvasRenderer[] centerGears;

  [SerializeField]
  private CanvasGroup[] atks;

  [SerializeField]
  private LiveBattleNote[] notes;

  [SerializeField]
  private LiveBattlePlayer player;

  [SerializeField]
  private LiveBattlePlayer enemy;

  [SerializeField]
  private GameObject autoPlaying;

  [SerializeField]
  private GameObject[] specialObjects;

  private LiveBattleTime time;
  private LiveBattleEvaluator evaluator = new LiveBattleEvaluator();

  private Queue<int> pattern = new Queue<int>();
  private Queue<int> specialPattern = new Queue<int>();
  private int noteIndex = 0;
  private int nextShowNoteIndex = 0;
  private int charaIndex = 0;
  private int nextCharaIndex = 0;
  private float angle = 0f;
  /// <summary>
  /// Per-evaluation tallies, each an array of 9 counters indexed by the evaluated note's Id; only
  /// set after Initialize.
  /// </summary>
  private Dictionary<LiveBattleEvaluation, int[]> evaluationCountDic;

  /// <summary>
  /// Each weight array has 16 entries, so a pick in 0..15 names two rows of MinimunPatterns:
  /// selected / 4 and selected % 4.
  /// </summary>
  private readonly int[] PatternFirst = new[] {4, 3, 1, 1, 2, 3, 1, 1, 1, 1, 4, 3, 0, 0, 0, 0};
  private readonly int[] PatternSecond = new[] {3, 2, 1, 1, 2, 3, 1, 1, 1, 1, 2, 2, 1, 1, 1, 3};
  private readonly int[] PatternSpecial = new[] {0, 0, 0, 0, 0, 2, 0, 1, 0, 0, 0, 0, 0, 1, 0, 1};

  /// <summary>
  /// Rows of 8 beats each; 0 means no note on that beat, any other value is the note type passed to
  /// Show.
  /// </summary>
  private readonly int[][] MinimunPatterns = new[] {
    new[] {1, 0, 0, 0, 1, 0, 0, 0},
    new[] {2, 3, 0, 0, 2, 3, 0, 0},
    new[] {4, 0, 5, 0, 0, 0, 0, 0},
    new[] {6, 7, 8, 0, 0, 0, 0, 0}
  };

  private const float AngleDiff = Mathf.PI / 3;
  public const int StartBeat = 16;
  public const int EndBeat = 56;
  private const int FadeBeat = 2;

  /// <summary>
  /// Joins the 9 counters, e.g. "0,3,1,0,0,0,0,0,0"; throws if called before Initialize or with an
  /// evaluation that has no entry.
  /// </summary>
  public string GetEvaluationCountString(LiveBattleEvaluation evaluation) {
    return string.Join(",", evaluationCountDic[evaluation].Select(i => i.ToString()).ToArray());
  }

  public void Initialize(LiveBattleTime time) {
    this.time = time;

    // Per turn, the first two picks enqueue 16 beats each and the last enqueues 8, so each turn
    // adds 40 entries; that is the number of beats from StartBeat to EndBeat - 1 that onBeat
    // dequeues.
    for (int i = 0; i < time.Chart.MaxTurn; i++) {
      this.setPattern(this.pattern, this.PatternFirst, this.PatternSecond, this.PatternSecond);
      this.setPattern(this.specialPattern, this.PatternSpecial, this.PatternSpecial, this.PatternSpecial);
    }

    this.setAlpha(0f);
    this.filter.gameObject.SetActive(true);
    this.gameObject.SetActive(true);

    this.evaluationCountDic = new Dictionary<LiveBattleEvaluation, int[]>();
    this.evaluationCountDic.Add(LiveBattleEvaluation.Perfect, new int[9]);
    this.evaluationCountDic.Add(LiveBattleEvaluation.Bad, new int[9]);
    this.evaluationCountDic.Add(LiveBattleEvaluation.Miss, new int[9]);
    this.evaluationCountDic.Add(LiveBattleEvaluation.None, new int[9]);
  }

  private void setPattern(Queue<int> queue, params int[][] weightList) {
    for (int i = 0; i < weightList.Length; i++) {
      int selected = GameUtility.WeightRandomPickup(weightList[i]);
      MinimunPatterns[selected / 4].ForEach(queue.Enqueue);
      if (i < weightList.Length - 1) {
        MinimunPatterns[selected % 4].ForEach(queue.Enqueue);
      }
    }
  }

  public void ManualUpdate() {
    this.updateGear();
    if (this.time.OnBeat) {
      this.onBeat();
    }
    // Grading only runs while at least one shown note is still waiting.
    if (this.noteIndex != this.nextShowNoteIndex) {
      this.updateNotes();
    }
  }

  private void updateGear() {
    // Cycles once every 2 beats; the cosine term is only above 0.5 near the start of each cycle,
    // so scale rests at 1 and peaks at 1.1 on the pulse.
    float matchingBeat = this.time.FloatBeat * 0.5f % 1f;
    float scale = 1 + Mathf.Max(0f, 0.2f * (Mathf.Cos(2 * Mathf.PI * matchingBeat) - 0.5f));
    this.centerGears[0].transform.SetLocalScale(scale);
    // The step passed in is 2 at rest and up to 7 at the peak of the pulse.
    this.centerGears[0].transform.AddEulerAnglesZ((scale - 1) * 50f + 2);

    if ((this.time.Beat >= StartBeat - FadeBeat) && (this.time.Beat <= StartBeat)) {
      // Fades in over beats 14..16: FloatBeat 14 gives 0, 15 gives 0.5, 16 gives 1.
      float alpha = Mathf.Clamp01(1f + (this.time.FloatBeat - (float)StartBeat) / FadeBeat);
      this.setAlpha(alpha);
    }
    if ((this.time.Beat >= EndBeat) && (this.time.Beat <= EndBeat + FadeBeat)) {
      // Fades out over beats 56..58: FloatBeat 56 gives 1, 57 gives 0.5, 58 gives 0.
      float alpha = Mathf.Clamp01(1f - (this.time.FloatBeat - (float)EndBeat) / FadeBeat);
      this.setAlpha(alpha);
    }
  }

  private void setAlpha(float alpha) {
    bool isActive = this.player.IsSpecialSkillActive || this.enemy.IsSpecialSkillActive;
    // The filter only reaches full opacity while either side's special skill is active; otherwise
    // it is capped at half.
    this.filter.SetAlpha(alpha * (isActive ? 1f : 0.5f));
    this.topGears.ForEach(g => g.SetAlpha(1f - alpha));
    this.centerGears.ForEach(g => g.SetAlpha(alpha));
    this.atks.ForEach(a => a.alpha = alpha);
  }

  private void onBeat() {
    bool isActive = this.player.IsSpecialSkillActive;
    // These objects are toggled rather than set, so they show between StartBeat and EndBeat when
    // the skill state is the same at both beats.
    if ((this.time.Beat == StartBeat) || (this.time.Beat == EndBeat)) {
      if (isActive) {
        this.autoPlaying.SetActive(!autoPlaying.activeSelf);
      }
      if (isActive || this.enemy.IsSpecialSkillActive) {
        this.specialObjects.ForEach(o => o.SetActive(!o.activeSelf));
      }
    }
    if ((this.time.Beat >= StartBeat) && (this.time.Beat < EndBeat)) {
      // One entry is consumed every beat even when it is 0, keeping both queues aligned with the
      // beat count.
      int type = (isActive ? this.specialPattern : this.pattern).Dequeue();
      if (type != 0) {
        // Each new note is rotated by a further π/3 to 2π/3 radians from the previous one.
        this.angle += Random.Range(0f, AngleDiff) + AngleDiff;
        this.notes[this.nextShowNoteIndex].Show(type, this.time.Beat, this.angle);
        this.nextCharaIndex = (this.nextCharaIndex + 1) % 3;
        this.nextShowNoteIndex = (this.nextShowNoteIndex + 1) % notes.Length;
      }
    }
  }

  private void updateNotes() {
    if (DebugPanel.AutoPlay || player.IsSpecialSkillActive) {
      // In auto mode a note is graded Perfect as soon as its exact beat has passed.
      if (this.notes[this.noteIndex].JustBeat < this.time.FloatBeat) {
        this.evaluate(LiveBattleEvaluation.Perfect);
      }
    } else if (this.notes[this.noteIndex].JustBeat + 0.75f < this.time.FloatBeat) {
      this.evaluate(LiveBattleEvaluation.Miss);
    } else if (UnityEngine.Input.GetMouseButtonDown(0)) {
      // The offset is signed: negative when the click comes before the note's beat.
      var evaluation = this.evaluator.Get(this.time.FloatBeat - this.notes[this.noteIndex].JustBeat);
      this.evaluate(evaluation);
    }
  }

  private void evaluate(LiveBattleEvaluation evaluation) {
    // While the player's special skill is active, results are tallied under None rather than under
    // the real evaluation.
    this.evaluationCountDic[this.player.IsSpecialSkillActive ? LiveBattleEvaluation.None : evaluation][this.notes[this.noteIndex].Id]++;
    this.notes[this.noteIndex].PlayEvaluation(evaluation);
    this.noteIndex = (this.noteIndex + 1) % this.notes.Length;
    this.evaluator.PlaySE(evaluation, this.player.IsSpecialSkillActive);

    this.player.Evaluate(evaluation, this.charaIndex);
    // The enemy always receives None, which LiveBattlePlayer.Evaluate turns into a random result;
    // charaIndex cycles 0, 1, 2 so each character takes a turn.
    this.enemy.Evaluate(LiveBattleEvaluation.None, this.charaIndex);
    this.charaIndex = (this.charaIndex + 1) % 3;
  }
}
