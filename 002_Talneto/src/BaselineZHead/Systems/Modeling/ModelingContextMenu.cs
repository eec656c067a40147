/*
 * Sets up each serialized entry's button at Start, passing it this menu with the entry's info and
 * action, and forwards a modelling-mode cancel to the injected concept modelling service.
 */
using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.Modeling;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling
{
    /// <summary>
    /// A menu of modelling buttons, each set up with its icon, tooltip and action when the menu
    /// starts.
    /// </summary>
    public class ModelingContextMenu : MonoBehaviour
    {
        /// <summary>
        /// Filled in the inspector; Button must be set, since Start calls it directly.
        /// </summary>
        [Serializable]
        public class Entry
        {
            public ModelingButtonBase Button;
            public ModelingInfo Info;
            public ModelingAction Action;
        }

        [SerializeField] private List<Entry> m_entries = new List<Entry>();

        private IConceptModelingService m_conceptModelingService;

        [Inject]
        private void Construct(IConceptModelingService conceptModelingService)
        {
            m_conceptModelingService = conceptModelingService;
        }

        /// <summary>
        /// Done in Start, after every Awake of objects loaded with it.
        /// </summary>
        private void Start()
        {
            foreach (var entry in m_entries)
            {
                entry.Button.SetButton(this, entry.Info, entry.Action);
            }
        }

        /// <summary>
        /// Passes straight through; this menu keeps no modelling state of its own.
        /// </summary>
        public void CancelModelingMode()
        {
            m_conceptModelingService.CancelModelingMode();
        }
    }
}
