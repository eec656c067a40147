using TMPro;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.UIControl.PopUpPanels
{
    /// <summary>
    /// A pop-up panel with its title.
    /// </summary>
    public class BasePopUpHelper : MonoBehaviour
    {
        public TMP_Text Title;
    }
}
