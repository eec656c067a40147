using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.Rendering
{
    /// <summary>
    /// A world's sky and ambient light, applied to the scene's render settings when the world is
    /// entered.
    /// </summary>
    public class RenderSettingsWrapper : ScriptableObject
    {
        [SerializeField] private Material m_skybox;
        [SerializeField] private Color m_ambientLight = Color.gray;

        public void SetRenderSettingsFromWrapper()
        {
            RenderSettings.skybox = m_skybox;
            RenderSettings.ambientLight = m_ambientLight;
        }
    }
}
