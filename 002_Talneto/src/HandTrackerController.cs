/*
 * Chooses a hand-tracking provider for each hand and hands both to the HandTracker on the same
 * object. Zenject injects the services through Construct before Awake runs. Awake subscribes to XR
 * mode changes and builds the providers once. Each later mode change rebuilds both providers, and
 * OnDestroy drops the subscription. The provider depends on the application type and, on PC, on
 * whether VR mode is active.
 */
using Assets.Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls;
using Talneto.BaselineZ.Platform.Unity.ARRooms.Avatar.Controls;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Scripts.Controllers;
using Talneto.BaselineZHead.Systems.XR.Scripts;
using Talneto.BaselineZPlatform.Platform.Unity.Settings;
using System;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

[RequireComponent(typeof(HandTracker))]
public class HandTrackerController : MonoBehaviour 
{
    [SerializeField] private HandTracker m_handTracker;

    private ControllerService m_controllerService; 
    private IPCXRService m_pcXRService;
    private AvatarSettings m_avatarSettings;
    private ApplicationType m_applicationType;

    [Inject]
    private void Construct(ControllerService controllerService, IPCXRService pcXRService, AvatarSettings avatarSettings,
        ApplicationType applicationType) 
    {
        m_controllerService = controllerService;
        m_pcXRService = pcXRService;
        m_avatarSettings = avatarSettings;
        m_applicationType = applicationType;
    }

    private void Awake()
    {
        // Subscribing here means a later mode switch on PC swaps each hand between simulated and
        // OpenXR tracking.
        m_pcXRService.XRModeChanged += OnXRModeChanged;
        UpdateHandProviders();
    }

    private void OnDestroy()
    {
        m_pcXRService.XRModeChanged -= OnXRModeChanged;
    }

    private void OnXRModeChanged(XRMode xrMode)
    {
        UpdateHandProviders();
    }

    private void UpdateHandProviders()
    {
        m_handTracker.LeftHandTracker = SetHandTrackingProvider(InputDeviceCharacteristics.Left);
        m_handTracker.RightHandTracker = SetHandTrackingProvider(InputDeviceCharacteristics.Right);
    }

    private IHandProvider SetHandTrackingProvider(InputDeviceCharacteristics characteristic)
    {
        // A hand that the controller service reports as not visible gets no provider, so its
        // tracker slot is set to null.
        if (!m_controllerService.IsVisible(characteristic))
        {
            return null;
        }

        var handTrackingOffsetSettings = m_avatarSettings.GetAvatarHandTrackingOffsetSettings(m_applicationType);

        // For example, PC outside VR mode gets the simulation provider, which takes no offset
        // settings. iOS and WebGL get null, and any unlisted type throws.
        return m_applicationType switch
        {
            ApplicationType.HoloLens => new HoloLensAvatarHandTrackingProvider(characteristic, handTrackingOffsetSettings),
            ApplicationType.Android => new OpenXRHandTrackingProvider(characteristic, handTrackingOffsetSettings),
            
            ApplicationType.PC =>
            (m_pcXRService.ActiveXRMode != XRMode.VR) ?
            new SimulationAvatarHandTrackingProvider(characteristic) :
            new OpenXRHandTrackingProvider(characteristic, handTrackingOffsetSettings),
            ApplicationType.iOS => null,
            ApplicationType.WebGL => null,
            _ => throw new ArgumentOutOfRangeException(nameof(m_applicationType))
        };
    }
}
