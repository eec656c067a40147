using System;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem
{
    /// <summary>
    /// Keeps the rotation mode of the window on its object: a flat window starts upright, a 3D one
    /// level. Outside the free mode the window keeps only its heading and the hands cannot turn it.
    /// </summary>
    public class WindowRotationModeHandler : MonoBehaviour
    {
        public event Action<WindowRotationMode> OnRotationMode;

        public WindowRotationMode RotationMode { get; private set; }

        public HoloWindow Window { get; private set; }

        private void Start()
        {
            Window = GetComponent<HoloWindow>();
            Apply(Window.Is3D ? WindowRotationMode.Horizontal : WindowRotationMode.Vertical);
        }

        /// <summary>
        /// Flat windows switch between upright and flat, 3D windows between level and free.
        /// </summary>
        public void SwitchRotationMode()
        {
            if (Window.Is3D)
            {
                Apply(RotationMode == WindowRotationMode.Horizontal ? WindowRotationMode.Free : WindowRotationMode.Horizontal);
            }
            else
            {
                Apply(RotationMode == WindowRotationMode.Horizontal ? WindowRotationMode.Vertical : WindowRotationMode.Horizontal);
            }
        }

        private void Apply(WindowRotationMode mode)
        {
            RotationMode = mode;
            if (mode != WindowRotationMode.Free)
            {
                float tilt = mode == WindowRotationMode.Horizontal && !Window.Is3D ? 90f : 0f;
                transform.localRotation = Quaternion.Euler(tilt, transform.localEulerAngles.y, 0f);
            }

            foreach (var manipulator in GetComponents<IObjectManipulator>())
            {
                manipulator.AllowedManipulations = TransformFlags.Move | TransformFlags.Scale | (mode == WindowRotationMode.Free ? TransformFlags.Rotate : TransformFlags.None);
            }

            OnRotationMode?.Invoke(mode);
        }
    }
}
