using TMPro;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.AR.UIControl
{
    /// <summary>
    /// A row of a project's content list: a kind of item and how many there are.
    /// </summary>
    public class UIProjectContentItem : MonoBehaviour
    {
        public TextMeshProUGUI txtItemName;
        public TextMeshProUGUI txtItemCount;

        public void SetText(string itemName, string count)
        {
            txtItemName.text = itemName;
            txtItemCount.text = count;
        }
    }
}
