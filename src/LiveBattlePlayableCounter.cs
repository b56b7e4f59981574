/*
 * Shows how many plays remain. A count of zero swaps the panel to the disabled sprite and shows
 * the zero-styled number in place of the normal one.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts;
public class LiveBattlePlayableCounter : MonoBehaviour
{
    [SerializeField] private Image panel;
    [SerializeField] private Sprite disableImage;
    [SerializeField] private ImageString playableCount;
    [SerializeField] private ImageString zeroString;
    public void Initialize(int count)
    {
        playableCount.SetText(count);
        if (count == 0)
        {
            panel.sprite = disableImage;
            playableCount.gameObject.SetActive(false);
            zeroString.gameObject.SetActive(true);
            zeroString.SetText(count);
        }
    }
}
