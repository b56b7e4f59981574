/*
 * A Toggle that plays the tap sound on click. When its value changes, it becomes non-interactive
 * while on, and while off it draws its target graphic with grayMaterial.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GrayToggle : Toggle
{
    [SerializeField]
    private Material grayMaterial;

    private void Awake()
    {
        onValueChanged.AddListener(isOn => {
            interactable = !isOn;
            targetGraphic.material = !isOn ? grayMaterial : null;
        });
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        SoundManager.Instance.PlaySE(SE.ButtonTap);
        base.OnPointerClick(eventData);
    }
}
