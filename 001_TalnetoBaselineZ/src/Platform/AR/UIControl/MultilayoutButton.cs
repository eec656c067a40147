using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.AR.UIControl
{
    /// <summary>
    /// A button held in both layouts.
    /// </summary>
    [Serializable]
    public class MultilayoutButton : Multilayout<Button>
    {
        public void AddListenerToClick(UnityAction action)
        {
            SetOnBoth(button => button.onClick.AddListener(action), false);
        }
    }
}
