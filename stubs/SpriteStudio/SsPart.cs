// Stand-in for SpriteStudio's SsPart (plugin not available here): one part of a sprite animation; stores the texture set
// on it, whether it is forced shown or hidden, and its forced alpha. Nothing is drawn.
using UnityEngine;

public class SsPart
{
    public SsPart(int index, string name)
    {
        Index = index;
        Name = name;
        Visible = true;
        Alpha = 1f;
    }

    public int Index { get; private set; }
    public string Name { get; private set; }
    public Texture Texture { get; set; }
    public bool AutoDestroy { get; set; }
    public bool ForceChanged { get; set; }
    public Rect PictArea { get; set; }
    public bool Visible { get; private set; }
    public float Alpha { get; private set; }

    public void ForceShow(bool show)
    {
        Visible = show;
    }

    public void ForceAlpha(float alpha)
    {
        Alpha = Mathf.Clamp01(alpha);
    }
}
