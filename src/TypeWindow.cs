/*
 * The confirm view for a chosen type: Start fills the labels and ties decide and find-other to the
 * Decide and FindType delegates, which SelectTypeManager assigns.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TypeWindow : MonoBehaviour
{
    [SerializeField]
    private Image selectedType;
    
    [SerializeField]
    private CanvasButton decisionButton = null;
    
    [SerializeField]
    private CanvasButton findOtherTypeButton = null;
    
    [SerializeField]
    private Text explainLabel;

    [SerializeField]
    private Text cautionLabel;

    public Action FindType;

    public Action Decide;

    void Start()
    {
        explainLabel.text = MessageManager.GetMessage(MessageID.TutorialSetType);
        cautionLabel.text = MessageManager.GetMessage(MessageID.TutorialSetTypeWarning);
        cautionLabel.color = Color.red;

        decisionButton.SetType(MessageID.ButtonLabelDecide);
        // The lambda reads Decide at tap time, so the delegate can be assigned after Start as long
        // as it is set before the first tap.
        decisionButton.ButtonTapped += () => Decide();

        findOtherTypeButton.SetType(MessageID.ButtonLabelFindOtherType);
        findOtherTypeButton.ButtonTapped += () => FindType();
    }

    public void SetMainSprite(Sprite sprite)
    {
        selectedType.sprite = sprite;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
