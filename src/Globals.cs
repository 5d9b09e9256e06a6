/*
 * Color is a struct, so SetAlpha edits a copy and writes it back, changing only alpha.
 */
using UnityEngine.UI;

/// <summary>
/// どこからでも使う小さな関数たちです。
/// </summary>
public static class Globals {
    public static void SetAlpha(Graphic graphic, float alpha) {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
