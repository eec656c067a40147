/*
 * Keeps one toggle button per item name, keyed by that name, and reports clicks by name through
 * OnItemClicked. A click does not change any toggle here, so the owner shows a selection by
 * setting SingleSelectedItem or MultiSelectedItems, which turn each listed name on and every other
 * off.
 */
using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// A list of named items to pick from, each a toggle button named after its item; the owner sets
    /// which show as selected.
    /// </summary>
    public class ItemSelectionPanel : MonoBehaviour
    {
        [SerializeField] private ToggleButtonHelper m_itemPrefab;

        [SerializeField] private Transform m_itemParent;

        /// <summary>
        /// Keyed by name, so a repeated name in SetItems creates two buttons but only the last
        /// stays in the map.
        /// </summary>
        private readonly Dictionary<string, ToggleButtonHelper> m_items = new Dictionary<string, ToggleButtonHelper>();

        public event Action<string> OnItemClicked;

        public string SingleSelectedItem
        {
            set => ShowSelected(new List<string> { value });
        }

        public List<string> MultiSelectedItems
        {
            set => ShowSelected(value);
        }

        public void SetItems(List<string> items)
        {
            // Each call replaces the whole list: old buttons are destroyed and the map cleared, so
            // selections no longer reach them.
            m_itemParent.DestroyChildren();
            m_items.Clear();
            foreach (var itemName in items)
            {
                var item = Instantiate(m_itemPrefab, m_itemParent);
                item.name = itemName;
                item.GetComponentInChildren<TMP_Text>(true).text = itemName;
                item.OnClick += () => OnItemClicked?.Invoke(itemName);
                m_items[itemName] = item;
            }
        }

        private void ShowSelected(List<string> selectedItems)
        {
            foreach (var item in m_items)
            {
                // Names in the selection with no button are ignored.
                item.Value.SetToggle(selectedItems.Contains(item.Key));
            }
        }
    }
}
