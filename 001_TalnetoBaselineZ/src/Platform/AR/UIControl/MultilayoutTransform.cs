using System;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.AR.UIControl
{
    /// <summary>
    /// An object held in both layouts.
    /// </summary>
    [Serializable]
    public class MultilayoutTransform : Multilayout<Transform>
    {
    }
}
