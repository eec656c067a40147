/*
 * Extends the popup button so that, after the base setup runs, the glow and outline images take
 * the same color as the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericPopUpButtonHEAD : Assets.Talneto.BaselineZPlatform.Platform.Unity.GenericPopUpSystem.Scripts.GenericPopupButton
{
    [SerializeField] private Image m_glowImage;
    [SerializeField] private Image m_outline;

    public override void MonoConstructor(string title, Color color, bool useLoader = false, bool hasFill = false)
    {
        base.MonoConstructor(title, color, useLoader, hasFill);
        
        m_glowImage.color = color;
        m_outline.color = color;
    }
}
