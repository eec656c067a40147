/*
 * Holds the scene references a handle needs, namely the transforms to rotate and move, a ring
 * image and a manipulation mediator, and receives the project load and close events service
 * through injection. The shown code only stores these; IsManipulating can be set only from inside
 * this class.
 */
using Talneto.BaselineZ.Platform.Systems.Notification.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Systems.UIAura.Scripts.Services;
using Talneto.BaselineZPlatform.Platform.Platform.Unity.Systems.UI_System.Misc_Components;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts
{
    public class UIHandle : MonoBehaviour
    {
        [SerializeField] private Transform m_transformToRotate;
        [SerializeField] private Transform m_transformToMove;
        [SerializeField] private Image m_ringGraphic;
        [SerializeField] private ManipulationMediator m_manipulationMediator;

        private float m_oldControllerRotation;
        public bool IsManipulating { get; private set; }
        private string m_hoverPointerID;

        private IProjectLoadAndCloseEventsService m_projectLoadAndCloseService;

        /// <summary>
        /// Both indices are the constant 100 and do not depend on any state.
        /// </summary>
        public int ProjectLoadCallbackIndex => 100;
        public int ProjectCloseCallbackIndex => 100;

        [Inject]
        public void Construct(
            IProjectLoadAndCloseEventsService projectLoadAndCloseService)
        {
            m_projectLoadAndCloseService = projectLoadAndCloseService;
        }
    }
}
