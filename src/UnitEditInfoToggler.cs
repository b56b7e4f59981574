/*
 * Switches between two groups of tab states, battle-or-live and status-or-skill. Choosing a state
 * disables that state's own buttons, enables the buttons of the other states and shows only its
 * own panels. Start picks the initial battle-or-live state from the load parameter, then wires the
 * button handlers through setCommon. The first status-or-skill state collapses an info area by
 * reversing the size tween and then the alpha tween. Another state expands it in the opposite
 * order while isOpen is false, and input stays blocked until each tween chain finishes.
 */
using UnityEngine;
using System;
using uTools;

public class UnitEditInfoToggler : MonoBehaviour {
  [SerializeField]State[] battleOrLive;
  [SerializeField]State[] statusOrSkill;
	[SerializeField]uTweenAlpha tweenAlpha;
	[SerializeField]uTweenSizeDelta tweenSize;

  private bool isOpen;

  UnitEditLoadParameter param;

	void Start(){
    // VerifyPlayModeCommand ç­ã§ UnitEdit ã®ã·ã¼ã³ã åç¬ã§ç¶æã«ãããã¨ãå¯¾ç­ãã
    param = SceneManager.Instance.LoadParameter as UnitEditLoadParameter ?? new UnitEditLoadParameter(true, UnitEditManager.EditType.Normal, 0);

    // Live edits start on the second state; every other edit type starts on the first.
    var initialState = battleOrLive[param.EditType == UnitEditManager.EditType.Live ? 1 : 0];

    foreach (var state in battleOrLive){
      state.Buttons.ForEach(x => x.interactable = initialState != state);
      state.Panels.ForEach(x => x.SetActive(initialState == state));
    }

    setCommon(battleOrLive, _ => {
      SoundManager.Instance.PlaySE(SE.ButtonTap, false);
    });

    setCommon(statusOrSkill, state => {
      if (state == statusOrSkill[0]){
        InputBlocker.Instance.Block();
        SoundManager.Instance.PlaySE(SE.Flick, false);
        tweenSize.Replay(PlayDirection.Reverse);
        // Each finished handler clears its tween's listeners before chaining the next step, so
        // repeated replays don't stack handlers.
        tweenSize.onFinished.AddListener(() => {
          tweenSize.onFinished.RemoveAllListeners();
          tweenAlpha.Replay(PlayDirection.Reverse);
          tweenAlpha.onFinished.AddListener(() => {
            InputBlocker.Instance.Release();
            tweenAlpha.onFinished.RemoveAllListeners();
          });
        });
        isOpen = false;
      } else if (!isOpen){
        InputBlocker.Instance.Block();
        tweenAlpha.Replay(PlayDirection.Forward);
        tweenAlpha.onFinished.AddListener(() => {
          tweenAlpha.onFinished.RemoveAllListeners();
          SoundManager.Instance.PlaySE(SE.Flick, false);
          tweenSize.Replay(PlayDirection.Forward);
          tweenSize.onFinished.AddListener(() => {
            InputBlocker.Instance.Release();
            tweenSize.onFinished.RemoveAllListeners();
          });
        });
        isOpen = true;
      } else {
        SoundManager.Instance.PlaySE(SE.ButtonTap, false);
      }
    });
  }

  private void setCommon(State[] states, Action<State> appendAction){
    for (var i = 0; i < states.Length; ++i){
      var state = states[i];
      state.Buttons.ForEach(b => {
        b.onClick.AddListener(() => {
          states.ForEach(state2 => {
            // The tapped button's state gets non-interactable buttons and visible panels; every
            // other state gets the reverse.
            state2.Buttons.ForEach(x => x.interactable = state != state2);
            state2.Panels.ForEach(x => x.SetActive(state == state2));
          });
          // Runs after the layout switch, so the extra action sees the new state already shown.
          appendAction(state);
        });
      });
    }
  }

	[Serializable] public class State{
		[SerializeField]public UnityEngine.UI.Button[] Buttons;
    [SerializeField]public GameObject[] Panels;
	}
}
