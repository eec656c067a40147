using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes only the alpha of a colour or an image.
/// </summary>
public static class AlphaExtensions
{
    public static Color SetAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    public static void SetAlpha(this Image image, float alpha)
    {
        image.color = image.color.SetAlpha(alpha);
    }
}
