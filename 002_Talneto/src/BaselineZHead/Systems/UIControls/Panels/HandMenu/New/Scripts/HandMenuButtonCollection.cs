/*
 * Arranges the active HandMenuButton children of this transform as a fan. Each child gets a sprite
 * by its position (single, first, middle, last) and a rotation spaced m_angleBetweenButtons apart,
 * centred on m_handMenuRotationOffset. Here "active" means HandMenuButton.IsActive, not GameObject
 * activity. UpdateChildren runs on Awake, when the child list changes, when a layout field is
 * edited in the inspector, and whenever a child button toggles. For a submenu it also toggles the
 * parent HandMenuButton on or off according to whether any child is active.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts
{
    [ExecuteAlways]
    public class HandMenuButtonCollection: MonoBehaviour
    {
        #region Editor variables

        #pragma warning disable 649, 169

        [SerializeField] private Sprite m_firstButtonVisual;
        [SerializeField] private Sprite m_middleButtonVisual;
        [SerializeField] private Sprite m_lastButtonVisual;
        [SerializeField] private Sprite m_singleButtonVisual;
        /// <summary>
        /// NaughtyAttributes calls UpdateChildren whenever this field is edited in the inspector,
        /// as it also does for the angle and reverse fields.
        /// </summary>
        [OnValueChanged(nameof(UpdateChildren))]
        [SerializeField] private float m_handMenuRotationOffset = -90;
        [OnValueChanged(nameof(UpdateChildren))]
        [SerializeField] private float m_angleBetweenButtons = 30;
        [SerializeField] private float m_animationTime = 0.5f;
        [OnValueChanged(nameof(UpdateChildren))]
        [SerializeField] private bool m_reverseButtons;
        [SerializeField] private bool m_isSubMenu;

        #pragma warning restore 649
        #endregion

        #region Member variables

        private HandMenuButton m_parentHandMenuButton;

        #endregion
        
        #region Properties

        /// <summary>
        /// Lazy lookup that caches the first HandMenuButton found in the parents, including
        /// inactive ones. Unity's null comparison causes a new lookup if the cached one was
        /// destroyed.
        /// </summary>
        public HandMenuButton ParentHandMenuButton => m_parentHandMenuButton = m_parentHandMenuButton != null ? m_parentHandMenuButton : GetComponentInParent<HandMenuButton>(true);
        /// <summary>
        /// Shared duration that child buttons use for their fades and intervals, and that this
        /// class uses for rotations.
        /// </summary>
        public float HandMenuAnimationTime => m_animationTime;

        #endregion

        #region Monobehaviour
        
        private void Awake()
        {
            UpdateChildren();
        }
        
        private void OnTransformChildrenChanged()
        {   
            UpdateChildren();
        }
        
        #endregion

        #region Public methods
        
        /// <summary>
        /// async void after a short delay. Each call schedules its own run, so several calls in
        /// quick succession each perform a full layout pass.
        /// </summary>
        public async void UpdateChildren()
        {
            // Required if UpdateChildren is triggered from the inspector.
            // For some reason, using fields doesn't work instantly. Workaround is using a delay.
            await Task.Delay(10);
            // Is destroyed
            if (this == null)
            {
                return;
            }
            
            // Reading ParentHandMenuButton fills m_parentHandMenuButton, which is why the field
            // can be used directly inside this block.
            if (m_isSubMenu && ParentHandMenuButton != null)
            {
                // This is a submenu. Toggle off the parent if it has no enabled children
                m_parentHandMenuButton.ToggleButton(GetActiveChildren().Count() != 0);
            }
            
            // Index counts down from the last active child when reversed. For example, with 3
            // active children in sibling order A, B, C, reversing gives A index 2, B index 1 and C
            // index 0.
            var start = m_reverseButtons ? GetActiveChildren().Count() - 1 : 0;            
            foreach (var handMenuButton in GetActiveChildren())
            {
                // First and last are decided by index, not sibling order. With reverse on, the
                // first sibling receives the last-button characteristics.
                handMenuButton.SetButtonCharacteristics(start == 0, start == GetActiveChildren().Count() - 1, GetButtonImage(start));
                var handMenuButtonRotation = GetButtonAngle(start);
                // Rotations animate only in play mode and while this object is active in the
                // hierarchy. Otherwise they snap with zero duration.
                var time = Application.isPlaying && gameObject.activeInHierarchy ? m_animationTime : 0;
                handMenuButton.DoRotate(handMenuButtonRotation, time);
                start += m_reverseButtons ? -1 : 1;
            }
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Angle is offset + (middle - index) * spacing. With the defaults (-90, 30) and 3 active
        /// buttons the middle is 1, so indexes 0, 1 and 2 get -60, -90 and -120. With 2 buttons the
        /// middle is 0.5, giving -75 and -105.
        /// </summary>
        private float GetButtonAngle(int childIndex)
        {
            var position = (GetActiveChildren().Count() - 1) / 2f;
            return m_handMenuRotationOffset +  (position - childIndex)  * m_angleBetweenButtons;
        }
        
        private Sprite GetButtonImage(int childIndex)
        {
            Sprite buttonImage;
            // The single-button sprite takes precedence when exactly one child is active, so it is
            // never treated as both first and last.
            if (GetActiveChildren().Count() == 1)
            {
                buttonImage = m_singleButtonVisual;
            } else if (childIndex == 0)
            {
                buttonImage = m_firstButtonVisual;
            } else if (childIndex == GetActiveChildren().Count() - 1)
            {
                buttonImage = m_lastButtonVisual;
            }
            else
            {
                buttonImage = m_middleButtonVisual;
            }

            return buttonImage;
        }

        /// <summary>
        /// Lazy query over direct children, evaluated again on every call. Each direct child is
        /// expected to carry a HandMenuButton.
        /// </summary>
        private IEnumerable<HandMenuButton> GetActiveChildren()
        {
            return transform.Cast<Transform>()
                .Select(child => child.GetComponent<HandMenuButton>())
                .Where(handMenuButton => handMenuButton.IsActive);
        }

        #endregion
    }
}
