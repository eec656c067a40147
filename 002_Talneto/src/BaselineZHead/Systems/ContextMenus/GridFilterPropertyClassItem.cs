using System;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// A class of a property in the grid's filtering menu; clicking it picks or unpicks the class. A
    /// mark shows a class the grid's saved filter holds.
    /// </summary>
    public class GridFilterPropertyClassItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_nameText;

        [SerializeField] private ToggleButtonHelper m_classToggle;

        [SerializeField] private GameObject m_savedMark;

        [SerializeField] private GameObject m_separator;

        /// <summary>
        /// The first class of the list has no separator above it.
        /// </summary>
        public void SetClass(PropertyClass propertyClass, Action onClicked, bool isFirst)
        {
            name = propertyClass.Name;
            m_nameText.text = propertyClass.Name;
            m_separator.SetActive(!isFirst);
            m_classToggle.OnClick += () =>
            {
                onClicked();
                m_classToggle.SetToggle(!m_classToggle.IsToggledOn);
            };
        }

        public void SetPropertyClassToggle(bool isSelected, bool isSaved)
        {
            m_classToggle.SetToggle(isSelected);
            m_savedMark.SetActive(isSaved);
        }
    }
}
