/*
 * A UI raycaster carrying an IsPCUI flag that a nested raycaster copies at Start from its
 * outermost ancestor raycaster. After raycasting, if any result came from a PC-flagged raycaster,
 * results from the other raycasters of this type are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.XR.Interaction.Toolkit.UI;

namespace Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable
{
    public class TrackedDeviceGraphicRaycasterCustom : TrackedDeviceGraphicRaycaster
    {
        public bool IsPCUI { get; set; }

        protected override void Start()
        {
            if (transform.parent == null)
                return;

            var parentRaycasters = transform.parent.GetComponentsInParent<TrackedDeviceGraphicRaycasterCustom>(true);
            if (parentRaycasters.Length > 0)
                IsPCUI = parentRaycasters.Last().IsPCUI;
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            base.Raycast(eventData, resultAppendList);

            // The EventSystem passes one shared list to every raycaster, so this also drops hits
            // appended earlier by other raycasters.
            if (resultAppendList.Any(r => r.module is TrackedDeviceGraphicRaycasterCustom raycaster && raycaster.IsPCUI))
            {
                resultAppendList.RemoveAll(r => r.module is TrackedDeviceGraphicRaycasterCustom raycaster && !raycaster.IsPCUI);
            }
        }
    }
}
