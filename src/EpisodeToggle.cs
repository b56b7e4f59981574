/*
 * Three-way episode filter (Closed, New, All) whose buttons and callbacks are matched to enum
 * values by array position. Initialize wires each button to Select, which moves the selected
 * sprite and calls the matching callback. UpdateToggle disables filters that would show nothing.
 * Initialize must run before Select or UpdateToggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeToggle : MonoBehaviour
{
    [SerializeField]
    Button[] buttons;
    [SerializeField]
    Sprite normalToggleSprite;
    [SerializeField]
    Sprite selectedToggleSprite;

    /// <summary>
    /// The value order must match the order of the buttons array and of the callbacks passed to
    /// Initialize.
    /// </summary>
    public enum Type
    {
        Closed,
        New,
        All
    }

    /// <summary>
    /// IndexOf returns -1 when selectedButton is null or not in the array, and -1 casts to no named
    /// Type.
    /// </summary>
    public Type SelectedType { get { return (Type)buttons.ToList().IndexOf( selectedButton ); } }

    Action[] callbacks;
    Button selectedButton;

    /// <summary>
    /// Initialize only highlights All. It does not invoke the All callback.
    /// </summary>
    public void Initialize( params Action[] callbacks )
    {
        this.callbacks = callbacks;
        for ( int i = 0; i < buttons.Length; i++ )
        {
            var button = buttons[i];
            // Declared inside the loop body, so each listener captures its own type.
            var type = (Type)i;

            button.AddTapSE();
            button.onClick.AddListener( () => Select( type ) );
        }
        // 全て表示で初期化する
        updateSprites( buttons[(int)Type.All] );
    }

    public void UpdateToggle( IEnumerable<BaseEpisodeListData> datas )
    {
        var closedButton = buttons[(int)Type.Closed];
        var newButton = buttons[(int)Type.New];

        closedButton.interactable = datas.Any( d => !d.IsAllOpen );
        newButton.interactable = datas.Any( d => d.HasNew );
        buttons[(int)Type.All].interactable = true;

        // When the active filter has just become disabled, only the highlight moves to All. No
        // callback runs here.
        var isClosedDeleted = SelectedType == Type.Closed && !closedButton.IsInteractable();
        var isNewDeleted = SelectedType == Type.New && !newButton.IsInteractable();
        if ( isClosedDeleted || isNewDeleted )
        {
            updateSprites( buttons[(int)Type.All] );
        }
    }

    public void Select( Type type )
    {
        updateSprites( buttons[(int)type] );
        // Needs one callback per Type. A shorter array throws for the later types.
        callbacks[(int)type].Invoke();
    }

    void updateSprites( Button selectedButton )
    {
        this.selectedButton = selectedButton;
        buttons.ForEach( b => b.image.sprite = normalToggleSprite );
        selectedButton.image.sprite = selectedToggleSprite;
    }
    
    public void Disable()
    {
        buttons.ForEach( b => b.interactable = false );
    }
}
