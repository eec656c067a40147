using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// Makes its object manipulable through the manipulation service and passes on when any of the
    /// manipulators starts or ends a manipulation.
    /// </summary>
    public class ManipulationMediator : MonoBehaviour
    {
        private IManipulationService m_manipulationService;
        private IObjectManipulator[] m_manipulators = new IObjectManipulator[0];

        public event Action ObjectManipulationStarted;
        public event Action ObjectManipulationEnded;

        [Inject]
        public void Construct(IManipulationService manipulationService)
        {
            m_manipulationService = manipulationService;
        }

        private void Awake()
        {
            m_manipulators = m_manipulationService.PrepareInteractable(gameObject);
            foreach (var manipulator in m_manipulators)
            {
                manipulator.ObjectManipulationStarted += OnStarted;
                manipulator.ObjectManipulationEnded += OnEnded;
            }
        }

        /// <summary>
        /// Lets the manipulators that grab by colliders also grab the object by these.
        /// </summary>
        public void AddColliders(Collider[] colliders)
        {
            foreach (var manipulator in m_manipulators.Where(m => m.Colliders != null))
            {
                manipulator.OverrideColliders(manipulator.Colliders.Concat(colliders).ToList());
            }
        }

        private void OnStarted()
        {
            ObjectManipulationStarted?.Invoke();
        }

        private void OnEnded()
        {
            ObjectManipulationEnded?.Invoke();
        }
    }
}
