/*
 * A context-menu toggle that locks or unlocks the selected object through a LockSelectableHandler
 * found among the selection's parents. The toggle and m_isLocked change only when the handler
 * raises OnLockChanged, never directly on click.
 */
using UnityEngine;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.Selection;
using NaughtyAttributes;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
  public class LockToggle : ContextMenuToggleBase<ContextMenuHead>
  {
    [Header("Debug Info")]
    [ReadOnly] public bool m_isLocked = false;
    [ReadOnly] public LockSelectableHandler m_lockHandler;
    
    protected override void OnTargetSet(Selectable selectable)
    {
      // The true argument lets the search also find inactive parents.
      m_lockHandler = selectable.GetComponentInParent<LockSelectableHandler>(true);
      if (m_lockHandler != null)
      {
        m_lockHandler.OnLockChanged += LockChanged;
        // Syncs the toggle with the lock state already in place.
        LockChanged(m_lockHandler.IsLocked);
      }
      else
      {
        Debug.LogError("Did not find a LockSelectableHandler", selectable);
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      // Unity's bool conversion treats a destroyed handler as false, so no unsubscription is tried
      // on it.
      if (m_lockHandler)
      {
        m_lockHandler.OnLockChanged -= LockChanged;
      }
    }

    protected override void OnClicked()
    {
      // Only asks the handler for the opposite state; the toggle follows once the handler reports
      // the change.
      m_lockHandler.RequestLock(!m_isLocked);
    }
    
    private void LockChanged(bool value)
    {
      m_isLocked = value;
      SetToggle(value);
    }
  }
}
