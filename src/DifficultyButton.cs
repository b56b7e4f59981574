/*
 * One difficulty tab. A click reports its difficulty, marks the tab selected (not interactable,
 * triangle shown) and plays a tap sound. The new icon shows if any chart of that difficulty is
 * new. SetSelected(false) makes the tab clickable again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using NetworkModel;

public class DifficultyButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private GameObject newIcon;

    [SerializeField]
    private GameObject triangle;

    public void Initialize(Chart[] chartList, Difficulty difficulty, Action<Difficulty> onSelect)
    {
        button.onClick.AddListener(delegate () {
            onSelect(difficulty);
            SetSelected(true);
            SoundManager.Instance.PlaySE(SE.ButtonTap);
        });

        triangle.SetActive(false);
        // Difficulty is stored as an int on the chart master, so the enum is cast for the
        // comparison.
        newIcon.SetActive(chartList.Any(c => c.Master.Difficulty == (int)difficulty && c.IsNew));
    }

    public void SetSelected(bool isActive)
    {
        button.interactable = !isActive;
        triangle.SetActive(isActive);
    }
}
