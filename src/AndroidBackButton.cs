/*
 * Makes the Android back key trigger SceneManager.Instance.Back(). It only does so while the
 * serialized button is interactable and InputBlocker is not blocking.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackButton : MonoBehaviour {

    [SerializeField] Button button;           // 戻り先のボタン

    // ** 関数定義
    private void Start() {
        if (Application.platform != RuntimePlatform.Android) {
            // Removing the component on every other platform means Update never polls input there.
            Destroy(this);
        }
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && button.interactable && !InputBlocker.Instance.IsBlocking) {
            SceneManager.Instance.Back();
        }
    }
}
