/*
 * Shows one type option's character image, background and icon from a TypeSpriteHolder.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialTypeUnit : MonoBehaviour
{
    [SerializeField]
    Image mainSprite;
    [SerializeField]
    Image background;
    [SerializeField]
    Image typeIcon;

    public void SetSprites(SelectTypeManager.TypeSpriteHolder sprites)
    {
        mainSprite.sprite = sprites.CharacterImage;
        background.sprite = sprites.Background;
        typeIcon.sprite = sprites.TypeIcon;
    }
}
