using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.InformationPoints
{
    /// <summary>
    /// The panel that shows an information point.
    /// </summary>
    public class InformationPointPanelMRTK : MonoBehaviour
    {
        public InformationPointBehaviour infoPointBehaviour;
    }
}
