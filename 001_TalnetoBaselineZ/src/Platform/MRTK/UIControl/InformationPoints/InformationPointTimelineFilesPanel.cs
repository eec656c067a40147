using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.MRTK.UIControl.InformationPoints
{
    /// <summary>
    /// The panel where users add files to an information point's timeline.
    /// </summary>
    public class InformationPointTimelineFilesPanel : MonoBehaviour
    {
        public InformationPointViewModelConnection Target { get; set; }

        public void Open()
        {
            gameObject.SetActive(true);
        }
    }
}
