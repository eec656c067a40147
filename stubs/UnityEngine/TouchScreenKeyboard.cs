// Stand-in for UnityEngine.TouchScreenKeyboard (Unity engine): the system keyboard of a headset
// or phone. This machine has none: an opened keyboard keeps the text it was given.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default }

    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }

        private static TouchScreenKeyboard s_opened;

        private TouchScreenKeyboard(string text) { this.text = text; }

        /// <summary>Whether the keyboard last opened is still shown.</summary>
        public static bool visible => s_opened != null && s_opened.active;

        public string text { get; set; }

        public bool active { get; set; } = true;

        public Status status => active ? Status.Visible : Status.Canceled;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
            => s_opened = new TouchScreenKeyboard(text);
    }
}
