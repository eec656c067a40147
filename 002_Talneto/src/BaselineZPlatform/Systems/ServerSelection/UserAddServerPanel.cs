using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZPlatform.Systems.ServerSelection
{
    /// <summary>
    /// The page where the user adds a server by its name and URL; adding selects it and goes back.
    /// </summary>
    public class UserAddServerPanel : MonoBehaviour
    {
        [SerializeField] private TMP_InputField m_nameField;
        [SerializeField] private TMP_InputField m_urlField;
        [SerializeField] private Button m_addButton;
        [SerializeField] private ServerSelectionDropdown m_serverSelectionDropdown;
        [SerializeField] private MenuStackController m_menuStackController;

        private void Awake()
        {
            m_addButton.onClick.AddListener(OnAdd);
        }

        private void OnAdd()
        {
            m_serverSelectionDropdown.AddServer(new BaselineZServer { Name = m_nameField.text, Url = m_urlField.text });
            m_menuStackController.PopMenuPage();
        }
    }
}
