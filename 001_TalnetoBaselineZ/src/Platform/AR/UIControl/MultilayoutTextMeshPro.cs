using System;
using TMPro;

namespace Talneto.BaselineZ.Platform.AR.UIControl
{
    /// <summary>
    /// A text held in both layouts; setting it sets both.
    /// </summary>
    [Serializable]
    public class MultilayoutTextMeshPro : Multilayout<TextMeshProUGUI>
    {
        public string text
        {
            get => GetActive()?.text;
            set => SetText(value);
        }

        public void SetText(string value)
        {
            SetOnBoth(label => label.text = value, false);
        }
    }
}
