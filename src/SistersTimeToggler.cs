using UnityEngine;

/// <summary>
/// Base for visuals that react when extra mode starts or ends; anime is the sprite they drive.
/// </summary>
public abstract class SistersTimeToggler : MonoBehaviour
{
    [SerializeField]
    protected SsSprite anime;
    public abstract void OnChange(bool isExtra);
}
