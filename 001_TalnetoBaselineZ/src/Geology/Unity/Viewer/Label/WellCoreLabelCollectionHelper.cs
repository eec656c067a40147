using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using TMPro;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Viewer.Label
{
    /// <summary>
    /// Holds the labels of one group. The counter text shows how many labels were added, and the
    /// group's toggle button animates them all.
    /// </summary>
    public class WellCoreLabelCollectionHelper : MonoBehaviour
    {
        [SerializeField] private Transform m_parent;

        private List<GameObject> m_labelCollection = new List<GameObject>();

        public List<GameObject> LabelCollection => m_labelCollection;

        public SquareButtonARHololensHelper SquareButtonARHololensHelper;

        public TMP_Text CounterText;

        private int m_count;

        public class Factory : PlaceholderFactory<WellCoreLabelCollectionHelper>
        {
        }

        public void Awake()
        {
            SquareButtonARHololensHelper.ButtonToggled += OnButtonClick;
        }

        private async void OnButtonClick(bool buttonState)
        {
            // Awaits 50 ms between labels so they open or close one after another. The loop runs
            // over a copy of the list, so a label added meanwhile does not break it; a label
            // destroyed meanwhile is skipped.
            foreach (GameObject label in LabelCollection.ToArray())
            {
                if (label == null)
                {
                    continue;
                }
                label.GetComponent<WellCoreLabelInfoHelper>().ToggleLabel(buttonState);
                await Task.Delay(50);
            }
        }

        public void AddLabelToCollection(GameObject label)
        {
            label.transform.SetParent(m_parent, false);
            LabelCollection.Add(label);
            // Labels start hidden and appear only when the group button is toggled on.
            label.SetActive(false);
            m_count += 1;
            CounterText.text = m_count.ToString();
        }

        public void ReturnLabels()
        {
            // ReturnLabel reparents each label but never removes it from this list, and the
            // counter is not reset.
            foreach (GameObject label in LabelCollection)
            {
                label.GetComponent<WellCoreLabelInfoHelper>().ReturnLabel();
            }
        }
    }
}
