/*
 * Breadcrumb button: Initialize sets the label text, adds the tap sound and wires the tap to a
 * callback. ChangeType restyles the button by choosing the blue or pink Setting array and reading
 * the entry at the Type's position for the sprite and label colour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BreadCrumb : MonoBehaviour
{
    [SerializeField]
    Text label;
    [SerializeField]
    Button button;
    
    [SerializeField]
    Setting[] settings;

    [SerializeField]
    Setting[] blueSettings;
    [SerializeField]
    Setting[] pinkSettings;

    /// <summary>
    /// 表示テキスト
    /// </summary>
    public string Label
    {
        get { return label.text; }
    }

    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="text">表示テキスト</param>
    public void Initialize(string text, Action callback)
    {
        label.text = text;
        button.AddTapSE();
        button.onClick.AddListener(() => callback());
    }

    /// <summary>
    /// 見た目の変更
    /// </summary>
    public void ChangeType(Type type, Color color)
    {
        // Both arrays need one entry per Type value in enum order, since the cast value is the
        // index; Right (2) with Pink reads pinkSettings[2].
        Setting[] array = color == Color.Blue ? blueSettings : pinkSettings;
        button.image.sprite = array[(int)type].Sprite;
        label.color = array[(int)type].LabelColor;
    }

    [Serializable]
    class Setting
    {
        public Sprite Sprite;
        public Color32 LabelColor;
    }

    public enum Type
    {
        Home,
        Middle,
        Right,
    }
    /// <summary>
    /// Inside this class this nested enum hides UnityEngine.Color, so Color.Blue in ChangeType
    /// refers to it.
    /// </summary>
    public enum Color
    {
        Blue,
        Pink,
    }
}
