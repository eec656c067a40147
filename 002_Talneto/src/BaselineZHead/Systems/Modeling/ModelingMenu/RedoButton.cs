/*
 * A button that ends any active modeling mode and then redoes the next command on the synced
 * command stack.
 */
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    /// <summary>
    /// Redo button sharing the command stack with the undo button.
    /// </summary>
    public class RedoButton : MonoBehaviour
    {
        /// <summary>
        /// Its click listener is added in Awake and removed in OnDestroy.
        /// </summary>
        [SerializeField] private Button m_redoButton;

        ICommandStackServiceWithSync m_commandStackServiceWithSync;
        IConceptModelingService m_conceptModelingService;

        [Inject]
        void Construct(ICommandStackServiceWithSync commandStackServiceWithSync,
            IConceptModelingService conceptModelingService)
        {
            m_commandStackServiceWithSync = commandStackServiceWithSync;
            m_conceptModelingService = conceptModelingService;
        }

        void Awake()
        {
            m_redoButton.onClick.AddListener(OnRedoButton);
        }

        private void OnDestroy()
        {
            m_redoButton.onClick.RemoveListener(OnRedoButton);
        }

        private void OnRedoButton()
        {
            // The modeling mode is cancelled before Redo runs, so no creation in progress is still
            // open while the stack changes state.
            m_conceptModelingService.CancelModelingMode();
            m_commandStackServiceWithSync.Redo();
        }
    }
}
