/*
 * Adds platform-specific grab and UI raycast components to objects, chosen by the application type
 * given to the constructor. PrepareInteractable returns the manipulators it attached as an array,
 * which is empty for types it does not list, such as HoloLens or iOS. PrepareUI attaches the
 * tracked-device raycaster on Android, PC and WebGL. On PC it also removes a standard
 * GraphicRaycaster from world-space canvases, and it does nothing for other types.
 */
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.UI;

public class XRManipulationService : IManipulationService
{
    private ApplicationType m_applicationType;
    
    public XRManipulationService(ApplicationType applicationType)
    {
        m_applicationType = applicationType;
    }
    
    public IObjectManipulator[] PrepareInteractable(GameObject gameObject)
    {
        var manipulators = new List<IObjectManipulator>();
        if (m_applicationType == ApplicationType.Android)
        {
            manipulators.Add(gameObject.AddComponent<XRGrabInteractableCustom>());
        }
        else if (m_applicationType == ApplicationType.PC)
        {
            // PC gets both the XR and the PC grab component, so one object can be grabbed through
            // either input path.
            manipulators.Add(gameObject.AddComponent<XRGrabInteractableCustom>());
            manipulators.Add(gameObject.AddComponent<PCGrabInteractableCustom>());
        }
        else if (m_applicationType == ApplicationType.WebGL)
        {
            manipulators.Add(gameObject.AddComponent<PCGrabInteractableCustom>());
        }

        return manipulators.ToArray();
    }

    public void PrepareUI(GameObject gameObject, bool isPCUI)
    {
        if (m_applicationType == ApplicationType.Android)
        {
            SetTrackedDeviceGraphicRaycaster(gameObject, isPCUI);
        }
        else if (m_applicationType == ApplicationType.PC)
        {
            SetTrackedDeviceGraphicRaycaster(gameObject, isPCUI);
            if (gameObject.TryGetComponent(out GraphicRaycaster graphicRaycaster)
                && gameObject.TryGetComponent(out Canvas canvas)
                && canvas.renderMode == RenderMode.WorldSpace)
            {
                // Only world-space canvases lose this raycaster; screen-space ones keep it.
                Object.Destroy(graphicRaycaster);
            }
        }
        else if (m_applicationType == ApplicationType.WebGL)
        {
            SetTrackedDeviceGraphicRaycaster(gameObject, isPCUI);
        }
    }

    private static void SetGraphicRaycaster(GameObject gameObject)
    {
    }

    private static void SetTrackedDeviceGraphicRaycaster(GameObject gameObject, bool isPCUI)
    {
        TrackedDeviceGraphicRaycasterCustom trackedDeviceGraphicRaycaster = gameObject.AddComponent<TrackedDeviceGraphicRaycasterCustom>();
        trackedDeviceGraphicRaycaster.IsPCUI = isPCUI;

        // Objects off the UI layer also check 2D and 3D occlusion, so UI hidden behind colliders
        // is not hit.
        if (gameObject.layer != LayerMask.NameToLayer("UI"))
        {
            trackedDeviceGraphicRaycaster.checkFor2DOcclusion = true;
            trackedDeviceGraphicRaycaster.checkFor3DOcclusion = true;
        }

        // Rays also report hits on trigger colliders.
        trackedDeviceGraphicRaycaster.raycastTriggerInteraction = QueryTriggerInteraction.Collide;
    }
}
