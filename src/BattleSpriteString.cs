/*
 * Shows a number as a row of digit sprites, each cropping its picture from a digit sheet laid out
 * three per row in 66-pixel cells. Init activates the sprites and assigns the sheet texture; Play
 * then sets and replays one sprite per character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleSpriteString : MonoBehaviour
{
    private const int PictSideLength = 66;

    private const int PictInRow = 3;

    private enum SsSpriteIndex
    {
        Pict = 1
    }

    [SerializeField]
    private System.Collections.Generic.List<SsSprite> spriteList;

    [SerializeField]
    private Texture color;

    public void Init()
    {
        foreach (var ss in spriteList)
        {
            ss.gameObject.SetActive(true);
            ss.SetTextureAtIndex((int)SsSpriteIndex.Pict, color, false);
        }
    }

    public IEnumerator Play(object volume, System.Action callback = null)
    {
        var digits = volume.ToString();

        // Walks from the last character to the first, sending character i to spriteList[i];
        // spriteList needs at least as many sprites as there are characters.
        for (var i = digits.Length - 1; i >= 0; i--)
        {
            // int.Parse throws on any non-digit character, such as a minus sign, so volume must
            // format as digits only.
            var number = int.Parse(digits[i].ToString());
            var ss = spriteList[i];
            // For digit 7, left is 66*(7%3)=66 and top is 66*(7/3)=132; for digit 5, left is 132
            // and top is 66.
            var left = PictSideLength * (number % PictInRow);
            var top = PictSideLength * (number / PictInRow);

            ss.ChangePictArea((int)SsSpriteIndex.Pict, left, top, PictSideLength, PictSideLength);
            ss.Replay();

            // One frame passes between digits, so the replays start staggered.
            yield return null;
        }

        // 最後に表示するspriteの終了をコールバックに登録
        spriteList[0].AnimationFinished += ss =>
        {
            if (callback != null)
            {
                callback();
            }

            ss.AnimationFinished = null;
        };
    }
}
