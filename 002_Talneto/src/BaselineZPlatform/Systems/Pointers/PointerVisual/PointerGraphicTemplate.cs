using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.Pointers.PointerVisual
{
    /// <summary>
    /// What the pointer shows while a tool waits for a target: a text, an icon and a preview.
    /// </summary>
    public class PointerGraphicTemplate : ScriptableObject
    {
        [SerializeField] private string m_text;
        [SerializeField] private Sprite m_sprite;
        [SerializeField] private GameObject m_gameObject;

        public string Text => m_text;

        public Sprite Sprite => m_sprite;

        public GameObject GameObject => m_gameObject;
    }
}
