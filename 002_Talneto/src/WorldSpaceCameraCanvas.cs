/*
 * Two seconds after start, puts the canvas m_distance in front of Camera.main, sized to fill the
 * view at that distance, and parents it to the camera.
 */
using UnityEngine;
using System.Threading.Tasks;

/// <summary>
/// Scales and moves an UI canvas to whichever camera is the current Camera.main
/// </summary>
[ExecuteAlways]
[RequireComponent(typeof(Canvas))]
public class WorldSpaceCameraCanvas : MonoBehaviour
{
    [SerializeField, Min(0.01f)] private float m_distance = 2.0f;
    [SerializeField] private Camera m_targetCamera;
    [SerializeField] private RectTransform m_rectTransform;


    private async void Start()
    {
        await Task.Delay(2000);
        m_targetCamera = Camera.main;
        this.GetComponent<Canvas>().worldCamera = m_targetCamera;
        UpdateCanvas();
    }

    private void UpdateCanvas()
    {
        var position = m_targetCamera.transform.position + m_targetCamera.transform.forward * m_distance;
        transform.SetPositionAndRotation(position, m_targetCamera.transform.rotation);
        transform.localScale = Vector3.one;

        // For example, distance 2 and a 60° field of view give a height of 4·tan 30° ≈ 2.31, and a
        // 16:9 aspect gives a width of about 4.11.
        float height = 2.0f * m_distance * Mathf.Tan(m_targetCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float width = height * m_targetCamera.aspect;
        m_rectTransform.sizeDelta = new Vector2(width, height);

        // Keeping the world pose makes the canvas follow the camera from then on.
        transform.SetParent(m_targetCamera.transform, true);
    }
}
