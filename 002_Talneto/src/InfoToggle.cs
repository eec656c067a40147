/*
 * Provides a context menu toggle that opens and closes an info panel, and hides itself when the
 * menu target has no information. When a target is set, it looks for an IContextMenuInfo on the
 * context menu, subscribes to its updates and pushes the current items to the panel.
 */
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZHead.Systems.ContextMenus;
using Talneto.BaselineZPlatform.Platform.Unity.Objects;
using Talneto.BaselineZPlatform.Systems.ContextMenus.MenuScripts;
using UnityEngine;

public class InfoToggle : ContextMenuToggleBase<ContextMenuHead>
{
    [SerializeField] private ContextMenuInfoPanel m_infoPanel;

    private IContextMenuInfo m_contextMenuInfo;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_contextMenuInfo != null)
        {
            m_contextMenuInfo.InformationUpdated -= OnInformationUpdated;
        }
    }

    protected override void OnClicked()
    {
        SetToggle(!m_isToggled);
        m_infoPanel.TogglePanel(m_isToggled);
    }

    protected override void OnTargetSet(Selectable selectable)
    {
        // Without an info component the toggle is simply hidden. With one but no items yet, it
        // stays subscribed and hidden until an update brings items.
        if (m_contextMenu.TryGetComponent(out m_contextMenuInfo))
        {
            m_contextMenuInfo.InformationUpdated += OnInformationUpdated;
            if (m_contextMenuInfo.TryGetInformationItems(out var information))
            {
                OnInformationUpdated(information);
                return;
            }
        }
        
        gameObject.SetActive(false);
    } 

    private void OnInformationUpdated(List<IInformationItem> informationItems)
    {
        // The item count decides visibility, so an update with an empty list hides the toggle
        // again.
        gameObject.SetActive(m_contextMenuInfo != null && informationItems.Count > 0);
        m_infoPanel.SetInformation(informationItems);
    }
}
