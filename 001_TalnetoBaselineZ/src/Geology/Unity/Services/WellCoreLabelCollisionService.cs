using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Unity.Viewer.Label;
using Talneto.BaselineZ.Platform.Core.Objects;
using UnityEngine;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Keeps the labels of well cores from overlapping: while a core set is active, labels whose
    /// headers overlap in height are put in a collection at the first of them, from which their
    /// info panels open out one below the other.
    /// </summary>
    public class WellCoreLabelCollisionService : IWellCoreLabelCollisionService
    {
        private readonly WellCoreLabelCollectionHelper.Factory m_collectionFactory;
        private readonly Dictionary<Item, List<WellCoreLabelHelper>> m_labels = new Dictionary<Item, List<WellCoreLabelHelper>>();
        private readonly Dictionary<Item, List<WellCoreLabelCollectionHelper>> m_collections = new Dictionary<Item, List<WellCoreLabelCollectionHelper>>();

        public WellCoreLabelCollisionService(WellCoreLabelCollectionHelper.Factory collectionFactory)
        {
            m_collectionFactory = collectionFactory;
        }

        /// <summary>
        /// Adds a core's label to its core set; an active set is grouped again with it.
        /// </summary>
        public void AddLabel(Item coreSet, WellCoreLabelHelper label)
        {
            Labels(coreSet).Add(label);
            if (m_collections.ContainsKey(coreSet))
            {
                CoreSetActivated(coreSet);
            }
        }

        /// <summary>
        /// Groups the set's labels from the top down: a label joins the group of the label above it
        /// while their headers overlap. Labels left alone show their info panel.
        /// </summary>
        public void CoreSetActivated(Item coreSet)
        {
            CoreSetDeactivated(coreSet);
            var collections = m_collections[coreSet] = new List<WellCoreLabelCollectionHelper>();
            var labels = Labels(coreSet).Where(label => label != null).OrderByDescending(label => label.transform.position.y).ToList();
            for (int first = 0; first < labels.Count;)
            {
                var count = 1;
                while (first + count < labels.Count && Collide(labels[first + count - 1], labels[first + count]))
                {
                    count++;
                }

                if (count > 1)
                {
                    collections.Add(Group(labels.GetRange(first, count)));
                }
                else if (labels[first].gameObject.activeSelf)
                {
                    labels[first].LabelInfo.gameObject.SetActive(true);
                }

                first += count;
            }
        }

        /// <summary>
        /// Returns the grouped labels to their cores and removes the set's collections.
        /// </summary>
        public void CoreSetDeactivated(Item coreSet)
        {
            if (!m_collections.TryGetValue(coreSet, out var collections))
            {
                return;
            }

            m_collections.Remove(coreSet);
            foreach (var collection in collections.Where(c => c != null))
            {
                collection.ReturnLabels();
                collection.SquareButtonARHololensHelper.RemoveFromCollection();
                Object.Destroy(collection.gameObject);
            }
        }

        private List<WellCoreLabelHelper> Labels(Item coreSet)
        {
            if (!m_labels.TryGetValue(coreSet, out var labels))
            {
                m_labels[coreSet] = labels = new List<WellCoreLabelHelper>();
            }

            return labels;
        }

        private static bool Collide(WellCoreLabelHelper upper, WellCoreLabelHelper lower)
        {
            var header = (RectTransform)upper.transform;
            return upper.transform.position.y - lower.transform.position.y < header.rect.height * header.lossyScale.y;
        }

        private WellCoreLabelCollectionHelper Group(List<WellCoreLabelHelper> labels)
        {
            var collection = m_collectionFactory.Create();
            collection.transform.SetParent(labels[0].transform, false);
            collection.SquareButtonARHololensHelper.UniqueName = labels[0].Key;
            for (int i = 0; i < labels.Count; i++)
            {
                var info = labels[i].LabelInfo;
                info.GroupLabel(new Vector3(0f, -(i + 1) * ((RectTransform)info.transform).rect.height, 0f), info.transform.localScale);
                labels[i].IsGrouped = true;
                collection.AddLabelToCollection(info.gameObject);
            }

            return collection;
        }
    }
}
