/*
 * Holds a single public PlayCount integer and has no behaviour.
 */
using UnityEngine;

public class SsSpriteSetter : MonoBehaviour
{
    public int PlayCount;
}
