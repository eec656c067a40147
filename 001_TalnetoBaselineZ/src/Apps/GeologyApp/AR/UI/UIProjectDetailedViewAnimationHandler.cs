/*
 * Animation handler for the project detail screen whose entry animation is the inherited one; it
 * adds a start and end position, the end defaulting to (0, 146, 0), and a panel reference.
 */
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Services;
using Unity.XR.CoreUtils;
using UnityEngine;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.UI
{
    public class UIProjectDetailedViewAnimationHandler : UIMenuScreenAnimationHandler
    {
        public Vector3 startPos;
        public Vector3 endPos = new Vector3(0, 146, 0);
        public RectTransform portraitPanelLarge;

        /// <summary>
        /// Returns the base class's animation task unchanged.
        /// </summary>
        public override Task AnimateIn(){
            return base.AnimateIn();
        }
    }
}
