/*
 * Animates a controller model's trigger, grip, face buttons and joystick from input actions every
 * frame. Awake records the rest pose of each part. Update rebuilds each part's pose from that rest
 * value instead of adding to the current pose, so offsets never accumulate between frames.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class XRControllerModelAnimator : MonoBehaviour
{
    [Header("Input References"), SerializeField]
    private InputActionReference m_selectAction;
    [SerializeField]
    private InputActionReference m_grabAction;
    [SerializeField]
    private InputActionReference m_moveAction;
    [SerializeField]
    private InputActionReference m_primaryButtonAction;
    [SerializeField]
    private InputActionReference m_secondaryButtonAction;

    [Header("Button References"), SerializeField]
    private GameObject m_trigger;
    [SerializeField]
    private GameObject m_grip;
    [SerializeField]
    private GameObject m_primary;
    [SerializeField]
    private GameObject m_secondary;

    [SerializeField]
    private GameObject m_joystick;

    [Header("Button Limit Settings"), SerializeField]
    private float m_triggerAngleLimit = 10f;
    [SerializeField]
    private float m_gripMoveLimit = 0.002f;
    [SerializeField]
    private float m_buttonMoveLimit = -0.001f;
    [SerializeField]
    private float m_joystickLimit = 25f;

    private float m_triggerInitialRotX;
    private float m_gripInitialPosX;
    private float m_primaryInitialPosY;
    private float m_secondaryInitialPosY;
    private Vector2 m_joystickInitialVector;

    private void Awake()
    {
        m_triggerInitialRotX = m_trigger.transform.localEulerAngles.x;
        m_gripInitialPosX = m_grip.transform.localPosition.x;
        m_primaryInitialPosY = m_primary.transform.localPosition.y;
        m_secondaryInitialPosY = m_secondary.transform.localPosition.y;
        // The joystick's rest x and z Euler angles are stored in the Vector2's x and y.
        m_joystickInitialVector = new Vector2(m_joystick.transform.localEulerAngles.x, m_joystick.transform.localEulerAngles.z);
    }

    /// <summary>
    /// The trigger rotates back by the select value times m_triggerAngleLimit, so 0.5 gives 5
    /// degrees. The grip slides along x by the grab value times its limit. The face buttons shift
    /// by m_buttonMoveLimit only while pressed, and the negative default moves them down. The other
    /// axes of moved parts keep their current values.
    /// </summary>
    private void Update()
    {
        //Trigger
        m_trigger.transform.localEulerAngles = new Vector3(m_triggerInitialRotX - (m_selectAction.action.ReadValue<float>()*m_triggerAngleLimit), 0,0);
        
        //Grip
        m_grip.transform.localPosition = new Vector3(m_gripInitialPosX + (m_grabAction.action.ReadValue<float>()* m_gripMoveLimit), m_grip.transform.localPosition.y, m_grip.transform.localPosition.z);

        //Buttons 
        //Primary
        m_primary.transform.localPosition = new Vector3(m_primary.transform.localPosition.x, m_primaryInitialPosY  + (m_primaryButtonAction.action.IsPressed() ? m_buttonMoveLimit : 0) , m_primary.transform.localPosition.z);
        
        //Secondary
        m_secondary.transform.localPosition = new Vector3(m_secondary.transform.localPosition.x, m_secondaryInitialPosY + (m_secondaryButtonAction.action.IsPressed() ? m_buttonMoveLimit : 0), m_secondary.transform.localPosition.z);
        
        // Joystick
        Vector2 move = m_moveAction.action.ReadValue<Vector2>();
        // Stick y tilts the model about x with its sign reversed, and stick x tilts it about z.
        // Full deflection of 1 gives 25 degrees with the default limit, and the y rotation is
        // forced to 0.
        m_joystick.transform.localEulerAngles = new Vector3(m_joystickInitialVector.x - move.y * m_joystickLimit, 0, m_joystickInitialVector.y + move.x * m_joystickLimit);
    }
}
