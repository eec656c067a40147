/*
 * A button that ends any active modeling mode and then undoes the last command on the synced
 * command stack, in that order.
 */
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Talneto.BaselineZHead.Systems.Modeling.ModelingMenu
{
    /// <summary>
    /// Mirrors RedoButton: both use the same two services, and only the stack call differs.
    /// </summary>
    public class UndoButton : MonoBehaviour
    {
        [SerializeField] private Button m_undoButton;

        ICommandStackServiceWithSync m_commandStackServiceWithSync;
        IConceptModelingService m_conceptModelingService;

        [Inject]
        void Construct(ICommandStackServiceWithSync commandStackServiceWithSync, IConceptModelingService conceptModelingService)
        {
            m_commandStackServiceWithSync = commandStackServiceWithSync;
            m_conceptModelingService = conceptModelingService;
        }

        void Awake()
        {
            m_undoButton.onClick.AddListener(OnUndoButton);
        }

        private void OnDestroy()
        {
            m_undoButton.onClick.RemoveListener(OnUndoButton);
        }

        private void OnUndoButton()
        {
            // Cancelling first means an unfinished modeling action is closed before Undo alters
            // the model.
            m_conceptModelingService.CancelModelingMode();
            m_commandStackServiceWithSync.Undo();
        }
    }
}
