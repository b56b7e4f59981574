/*
 * Replaces a Graphic's color while keeping its current alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GraphicExtension {
    public static void SetRGB(this Graphic graphic, Color color) {
        color.a = graphic.color.a;
        graphic.color = color;
    }
}
