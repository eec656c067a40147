using System;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.ARRooms.WindowSystem;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Selection
{
    /// <summary>
    /// Attaches its window to an item: dropped on an item's object, the window goes under that object
    /// and its magnet is pinned where it lies; dropped off the item it is attached to, the magnet pulls
    /// it back.
    /// </summary>
    public class AttachSelectableHandler : MonoBehaviour
    {
        public event Action<Selectable> OnAttachInitialized;

        public string AttachParentID { get; private set; }

        public Selectable AttachParent { get; private set; }

        public bool IsAttached => AttachParent != null;

        /// <summary>
        /// An item to attach to is named, but its object is not there.
        /// </summary>
        public bool IsBusyInitializingAttach => !string.IsNullOrEmpty(AttachParentID) && !IsAttached;

        private void Awake()
        {
            GetComponent<ManipulationMediator>().ObjectManipulationEnded += OnDropped;
        }

        /// <summary>
        /// Attaches to the object of the item with that id, keeping the window where it is.
        /// </summary>
        public void SetAttachParentID(string itemId)
        {
            AttachParentID = itemId;
            AttachParent = FindObjectsOfType<ViewModelSelectable>().FirstOrDefault(item => ItemId(item) == itemId);
            if (AttachParent != null)
            {
                transform.SetParent(AttachParent.transform, true);
                OnAttachInitialized?.Invoke(AttachParent);
            }
        }

        private void OnDropped()
        {
            var item = FindObjectsOfType<ViewModelSelectable>().FirstOrDefault(s => s.GetComponent<Collider>()?.bounds.Contains(transform.position) == true);
            if (item != null && item != AttachParent)
            {
                SetAttachParentID(ItemId(item));
                GetComponent<Magnetable>().Pin();
            }
            else if (IsAttached)
            {
                GetComponent<Magnetable>().ApplyMagnet();
            }
        }

        private static string ItemId(Selectable selectable)
        {
            return (selectable.ConnectedViewModel as IItemViewModel)?.Item.ItemId.Id;
        }
    }
}
