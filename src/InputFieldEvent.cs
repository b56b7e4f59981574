/*
 * An InputField that, once Initialize has attached its listeners, reduces each edit to Thai and
 * Basic Latin characters up to characterLimit, and trims surrounding whitespace when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System;

/// <summary>
/// 入力できる文字に制限を入れたInputField
/// </summary>
public class InputFieldEvent : InputField
{
    const string pattern = @"[\p{IsThai}\p{IsBasicLatin}]";

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="message"></param>
    public void Initialize(string message = "")
    {
        text = message;
        onValueChange.AddListener(UpdateText);
        onEndEdit.AddListener(endEdit);
    }

    /// <summary>
    /// 　更新処理
    /// </summary>
    /// <param name="txt"></param>
    public void UpdateText(string txt)
    {
        text = valueChange(txt);
    }

    string valueChange(string txt)
    {
        StringBuilder replace = new StringBuilder();
        // A characterLimit of 0 means no limit. For example, with a limit of 3, the input "aéb c"
        // keeps "ab ": é is dropped and filtering stops once three characters are kept.
        int max = characterLimit != 0 ? characterLimit : int.MaxValue;
        for (int i = 0; i < txt.Length && replace.Length < max; i++)
        {
            if (Regex.IsMatch(txt[i].ToString(), pattern))
            {
                replace.Append(txt[i]);
            }
        }
        return replace.ToString();
    }

    void endEdit(string txt)
    {
        text = text.Trim();
    }

    public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        // Redraws the label from the current text after the base deselection.
        UpdateLabel();
    }
}
