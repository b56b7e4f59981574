/*
 * Texture helpers that wrap a texture in a sprite with a centered pivot, and resize a texture in
 * place by bilinear resampling of its pixels.
 */
using UnityEngine;

public static class Texture2DExtension {

    public static Sprite ToSprite(this Texture2D self, Rect? rect = null) {
        // Without a rect, the sprite covers the whole texture.
        var r = rect ?? new Rect(0, 0, self.width, self.height);
        return Sprite.Create(self, r, new Vector2(0.5f, 0.5f));
    }

    public static void Resize(this Texture2D tex, float rate) {
        var width = (int)(tex.width * rate);
        var height = (int)(tex.height * rate);

        var cp = tex.GetPixels();

        var p = new Color[width * height];
        // Step in source pixels per target pixel: a texture 100 wide at rate 0.5 gives 50 columns
        // and sx = 99/50 = 1.98, so column 10 reads source pixels 19 and 20 with a weight of 0.8.
        var sx = 1f / ((float)width / (tex.width - 1));
        var sy = 1f / ((float)height / (tex.height - 1));
        var tw = tex.width;
        for (var py = 0; py < height; py++) {
            var y = (int)Mathf.Floor(py * sy);
            // start and end are the first indices of source rows y and y+1 in the flat pixel
            // array.
            var start = y * tw;
            var end = (y + 1) * tw;
            for (var px = 0; px < width; px++) {
                var x = (int)Mathf.Floor(px * sx);

                p[py * width + px] =
                    Color.LerpUnclamped(Color.LerpUnclamped(cp[start + x], cp[start + x + 1], px * sx - x),
                            Color.LerpUnclamped(cp[end + x], cp[end + x + 1], px * sx - x), py * sy - y);
            }
        }

        tex.Resize(width, height);
        tex.SetPixels(p);
        // Apply sends the new pixels to the GPU; without it the change stays only in CPU memory.
        tex.Apply();
    }
}
