/*
 * Sets a material's color alpha by copying, editing and writing back.
 */
using UnityEngine;

public static class MaterialExtensions
{
    public static void SetAlpha(this Material self, float a)
    {
        Color c = self.color;
        c.a = a;
        self.color = c;
    }
}
