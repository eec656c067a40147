using System;
using System.Text.RegularExpressions;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;
using Assets.Talneto.BaselineZPlatform.Platform.Unity.Settings;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Talneto.BaselineZPlatform.Systems.Login.Pincode
{
    /// <summary>
    /// The pincode page: the account's name, a field for the pincode, a message and a cancel button
    /// that goes back to the page before.
    /// </summary>
    public class PincodeController : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_accountText;
        [SerializeField] private TMP_InputField m_pincodeField;
        [SerializeField] private TMP_Text m_messageText;
        [SerializeField] private Button m_cancelButton;
        [SerializeField] private MenuStackController m_menuStackController;
        [SerializeField] private string m_sixDigitsText = "Please choose a 6-digit pincode";

        public event Action<string> OnPincodeTyped;

        public event Action OnPincodeCancelled;

        private void Awake()
        {
            m_pincodeField.onSubmit.AddListener(OnSubmit);
            m_cancelButton.onClick.AddListener(OnCancel);
        }

        /// <summary>
        /// The page lets go of its handlers once it hides, so a page shown again answers one PIN
        /// once.
        /// </summary>
        private void OnDisable()
        {
            OnPincodeTyped = null;
            OnPincodeCancelled = null;
        }

        public void ShowAccountInfo(SignInRecord signInRecord)
        {
            m_accountText.text = signInRecord?.AccountName ?? string.Empty;
        }

        public void ShowText(string text)
        {
            m_messageText.text = text;
            m_messageText.color = Color.white;
        }

        public void ShowText(ConnectionCase connectionCase)
        {
            m_messageText.text = connectionCase.Message;
            m_messageText.color = connectionCase.MessageColor;
        }

        private void OnSubmit(string pincode)
        {
            m_pincodeField.text = string.Empty;
            if (!Regex.IsMatch(pincode, "^[0-9]{6}$"))
            {
                ShowText(m_sixDigitsText);
                return;
            }

            OnPincodeTyped?.Invoke(pincode);
        }

        private void OnCancel()
        {
            OnPincodeCancelled?.Invoke();
            m_menuStackController.PopMenuPage();
        }
    }
}
