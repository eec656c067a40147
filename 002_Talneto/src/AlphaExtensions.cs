using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Changes only the alpha of a colour, an image or a material's colour.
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

    public static void SetAlpha(this Material material, float alpha)
    {
        material.color = material.color.SetAlpha(alpha);
    }
}
