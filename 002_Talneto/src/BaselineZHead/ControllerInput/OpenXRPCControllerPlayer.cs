using UnityEngine;
using UnityEngine.XR;

namespace Talneto.BaselineZHead.ControllerInput
{
    /// <summary>
    /// The desktop player for the keyboard and a game controller: W, A, S and D, or the game
    /// controller's stick, walk the player the way the head faces.
    /// </summary>
    public class OpenXRPCControllerPlayer : MonoBehaviour
    {
        [SerializeField] private float m_speed = 1.5f;

        private void Update()
        {
            var step = new Vector3(Axis(KeyCode.D, KeyCode.A), 0f, Axis(KeyCode.W, KeyCode.S));
            if (InputDevices.GetDeviceAtXRNode(XRNode.GameController).TryGetFeatureValue(CommonUsages.primary2DAxis, out Vector2 stick))
            {
                step += new Vector3(stick.x, 0f, stick.y);
            }

            var heading = Quaternion.Euler(0f, Camera.main.transform.eulerAngles.y, 0f);
            transform.position += heading * step * (m_speed * Time.deltaTime);
        }

        private static float Axis(KeyCode positive, KeyCode negative)
        {
            return (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f);
        }
    }
}
