using System;
using UnityEngine.UI;

namespace Talneto.BaselineZ.Platform.AR.UIControl
{
    /// <summary>
    /// An image held in both layouts.
    /// </summary>
    [Serializable]
    public class MultilayoutImage : Multilayout<Image>
    {
    }
}
