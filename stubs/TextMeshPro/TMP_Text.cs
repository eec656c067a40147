// Stand-in for TextMeshPro (Unity Technologies): text components that hold the text and how it is shown; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>The base of the TextMeshPro texts; its colour and alpha are the graphic's colour.</summary>
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private bool m_enableAutoSizing;
        [SerializeField] private bool m_isRichText = true;
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? string.Empty;
        }

        public void SetText(string sourceText) => text = sourceText;

        public float alpha
        {
            get => color.a;
            set
            {
                var c = color;
                c.a = value;
                color = c;
            }
        }

        public float fontSize { get => m_fontSize; set => m_fontSize = value; }

        public TextAlignmentOptions alignment { get => m_textAlignment; set => m_textAlignment = value; }

        /// <summary>The horizontal part of the alignment; setting it keeps the vertical part.</summary>
        public HorizontalAlignmentOptions horizontalAlignment
        {
            get => (HorizontalAlignmentOptions)((int)m_textAlignment & 0xFF);
            set => m_textAlignment = (TextAlignmentOptions)(((int)m_textAlignment & ~0xFF) | (int)value);
        }
    }

    /// <summary>A text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>A text in the 3D scene.</summary>
    public class TextMeshPro : TMP_Text { }

    public enum HorizontalAlignmentOptions
    {
        Left = 0x1,
        Center = 0x2,
        Right = 0x4,
    }

    /// <summary>A vertical part (Top 0x100, Middle 0x200, Bottom 0x400) combined with a horizontal one.</summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 0x101,
        Top = 0x102,
        TopRight = 0x104,
        Left = 0x201,
        Center = 0x202,
        Right = 0x204,
        BottomLeft = 0x401,
        Bottom = 0x402,
        BottomRight = 0x404,
    }
}
