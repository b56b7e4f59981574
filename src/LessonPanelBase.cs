/*
 * Base for lesson panels whose button runs one tap action. setTapAction stores the action, adds
 * the tap sound and adds a click listener that calls it. Earlier listeners stay attached, while
 * TapAction holds only the latest action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Utility;
using NetworkModel;

public class LessonPanelBase : MonoBehaviour
{
    [SerializeField]
    protected Button button;

    [SerializeField]
    protected Image noCard;

    public Action TapAction { get; private set; }

    protected void setTapAction(Action action)
    {
        TapAction = action;

        button.AddTapSE();
        button.onClick.AddListener(() =>
        {
            action();
        });
    }
}
