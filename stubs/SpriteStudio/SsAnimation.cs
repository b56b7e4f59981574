// Stand-in for SpriteStudio's SsAnimation asset (plugin not available here): an animation's frame rate and last frame.
// EndFrame 0 means the length is not known (see SsSprite).
using UnityEngine;

public class SsAnimation : ScriptableObject
{
    public int FPS = 30;
    public int EndFrame;
}
