using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.ContextMenus
{
    /// <summary>
    /// A list of named items to pick from, each a toggle button named after its item; the items
    /// shown as selected are set by the owner.
    /// </summary>
    public class ItemSelectionPanel : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField] private ToggleButtonHelper m_itemPrefab;

        [SerializeField] private Transform m_itemParent;

        #endregion

        #region Private Fields

        private readonly Dictionary<string, ToggleButtonHelper> m_items = new Dictionary<string, ToggleButtonHelper>();

        #endregion

        #region Properties

        public event Action<string> OnItemClicked;

        public string SingleSelectedItem
        {
            set => ShowSelected(new List<string> { value });
        }

        public List<string> MultiSelectedItems
        {
            set => ShowSelected(value);
        }

        #endregion

        #region Methods

        public void SetItems(List<string> items)
        {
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
                item.Value.SetToggle(selectedItems.Contains(item.Key));
            }
        }

        #endregion
    }
}
