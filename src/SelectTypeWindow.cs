/*
 * Binds each type button to a CardType by array position: unit i gets sprite set i, and its click
 * calls SelectType with (CardType)i. Index 0 is skipped, so typeUnits needs at least as many
 * entries as the sprite array.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SelectTypeWindow : MonoBehaviour
{
    [SerializeField]
    private TutorialTypeUnit[] typeUnits = null;

    public Action<CardType> SelectType;

    public void Initialize(SelectTypeManager.TypeSpriteHolder[] sprites)
    {
        for (int i = 1; i < sprites.Length; i++)
        {
            var unit = typeUnits[i];
            unit.SetSprites(sprites[i]);

            // A per-iteration copy, so each button's click passes its own type rather than the
            // final loop value.
            CardType type = (CardType)i;
            unit.GetComponent<Button>()
                .OnClickAsObservable()
                .Subscribe(_ => SelectType(type))
                .AddTo(this);
        }

        Show();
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
