/*
 * Places a cursor marker where the primary pointer points. It shows the marker only for ray-type
 * controllers, unless it is set to be always visible. Awake subscribes to the controller type
 * setting and applies its current value at once, and OnDestroy unsubscribes. Each LateUpdate moves
 * the marker after other updates have run.
 */
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.MenuPanels.SettingsPanel.Scripts;
using UnityEngine;
using Zenject;

public class ModeIndicator : MonoBehaviour
{
    [SerializeField] private bool m_isAlwaysVisible;
    [SerializeField] private float m_distanceFromCamera= 2.0f;

    private IDeviceSettingsService m_deviceSettingsService;
    private IPointerService m_pointerService;
    private BaselineZInputSettings m_baselineZInputSettings;

    [Inject]
    private void Construct(IDeviceSettingsService deviceSettingsService, IPointerService pointerService,
        BaselineZInputSettings baselineZInputSettings)
    {
        m_deviceSettingsService = deviceSettingsService;
        m_pointerService = pointerService;
        m_baselineZInputSettings = baselineZInputSettings;
    }

    private void Awake()
    {
        m_deviceSettingsService.Settings.ControllerTypeSetting.ValueChanged += OnControllerTypeSettingChanged;
        OnControllerTypeSettingChanged(m_deviceSettingsService.Settings.ControllerTypeSetting.Value);
    }

    private void OnDestroy()
    {
        m_deviceSettingsService.Settings.ControllerTypeSetting.ValueChanged -= OnControllerTypeSettingChanged;
    }

    private void LateUpdate()
    {
        SetCursor();
    }

    private void SetCursor()
    {
        // On a hit, the marker sits on the surface facing along the normal. Otherwise it floats
        // m_distanceFromCamera along the ray, for example 2 units from the origin, facing along
        // the direction.
        var isHit = m_pointerService.PrimaryPointer.TryGetPointerPositionAndNormalOnObject(out var position, out var normal);
        if (isHit)
        {
            transform.position = position;
            transform.LookAt(position + normal);
            return;
        }

        var raycastOrigin = m_pointerService.PrimaryPointer.GetRaycastOrigin();
        var direction = m_pointerService.PrimaryPointer.GetDirection();
        
        transform.SetPositionAndRotation(raycastOrigin + direction * m_distanceFromCamera,
            Quaternion.LookRotation(direction));
    }

    private void OnControllerTypeSettingChanged(int controllerType)
    {
        // An unknown controller type leaves visibility as it was.
        if (!m_baselineZInputSettings.TryGetInfo(controllerType, out var info))
        {
            return; 
        }
        
        // Deactivating the object also stops LateUpdate, so a hidden marker is not repositioned.
        gameObject.SetActive(info.Type == InputType.Ray || m_isAlwaysVisible);
        
    }
}
