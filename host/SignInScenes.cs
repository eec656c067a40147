// The sign-in screens of both apps, as their scenes hold them: the HEAD app's menu of pages (the
// accounts of a server, adding a server, the web view, the device code and the PIN) and the AR
// app's server choice, sign-in button, web view and device-code page.
using Assets.Talneto.BaselineZHead.Systems.SignIn.Scripts;
using Talneto.BaselineZ.Apps.GeologyApp.AR.UI;
using Talneto.BaselineZ.Platform.MRTK.UIControl.SignIn;
using Talneto.BaselineZ.Systems.Tooltip;
using Talneto.BaselineZHead.Scripts.Support;
using Talneto.BaselineZHead.Systems.UIControls.Panels.HandMenu.New.Scripts;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.Menus;
using Talneto.BaselineZPlatform.Platform.Unity.UIControl.UIText;
using Talneto.BaselineZPlatform.Systems.Login.Pincode;
using Talneto.BaselineZPlatform.Systems.MenuPanels.General;
using Talneto.BaselineZPlatform.Systems.ServerSelection;
using Talneto.BaselineZPlatform.Systems.WebView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuplex.WebView;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The HEAD app's sign-in menu; its first page lists the accounts of the chosen server. The
        /// object that signs out after a long pause stays with it.
        /// </summary>
        private static void BuildSignIn()
        {
            // The sign-out-after-pause component lives on its own root object, outside the menu,
            // so hiding menu pages does not disable it.
            new GameObject("Support").AddComponent<SignOutAfterApplicationPause>();
            var menu = new GameObject("SignIn", typeof(RectTransform));
            menu.AddComponent<Canvas>();
            var stack = menu.AddComponent<MenuStackController>();
            // The stack gets the CanvasGroup on the menu object itself.
            Set(stack, "m_canvasGroup", menu.AddComponent<CanvasGroup>());

            // Accounts is created active because it is the start page; the other pages start
            // inactive through Page and are shown by the stack.
            var accounts = Node(menu, "Accounts");
            var addServer = Page(menu, "AddServer");
            var webView = Page(menu, "WebView");
            var deviceCode = Page(menu, "DeviceCode");
            var pincode = Page(menu, "Pincode");
            Set(stack, "m_startPage", accounts.transform);

            // The pincode controller and its page are made first because both sign-in flows and
            // the accounts screen point at this one instance.
            var pincodeController = pincode.AddComponent<PincodeController>();
            Set(pincodeController, "m_accountText", Widget<TextMeshProUGUI>(pincode, "Account"));
            Set(pincodeController, "m_pincodeField", Widget<TMP_InputField>(pincode, "Input"));
            Set(pincodeController, "m_messageText", Widget<TextMeshProUGUI>(pincode, "Message"));
            Set(pincodeController, "m_cancelButton", Widget<Button>(pincode, "Cancel"));
            Set(pincodeController, "m_menuStackController", stack);

            var browser = webView.AddComponent<CanvasWebViewPrefab>();
            var webViewSignIn = webView.AddComponent<WebViewSignIn>();
            Set(webViewSignIn, "m_canvasWebViewPrefab", browser);
            Set(webViewSignIn, "m_webViewChild", Node(webView, "View"));
            var deviceCodeFlow = deviceCode.AddComponent<DeviceCodeFlowScreenController>();
            Set(deviceCodeFlow, "m_rectTransform", deviceCode.transform);
            Set(deviceCodeFlow, "m_codeText", Widget<TextMeshProUGUI>(deviceCode, "Code"));
            Set(deviceCodeFlow, "m_loadingIndicator", Node(deviceCode, "Loading"));
            // Both flows share the SignInWithPincode base, so these three fields are set the same
            // way on each.
            foreach (SignInWithPincode signIn in new SignInWithPincode[] { webViewSignIn, deviceCodeFlow })
            {
                Set(signIn, "m_pincodeController", pincodeController);
                Set(signIn, "m_pincodePage", pincode.transform);
                Set(signIn, "m_menuStackController", stack);
            }

            // One dropdown is handed to the add-server panel, the accounts screen and the account
            // list, so all three read the same server choice.
            var servers = ServerDropdown(accounts);
            var panel = addServer.AddComponent<UserAddServerPanel>();
            Set(panel, "m_nameField", Widget<TMP_InputField>(addServer, "Name"));
            Set(panel, "m_urlField", Widget<TMP_InputField>(addServer, "Url"));
            Set(panel, "m_addButton", Widget<Button>(addServer, "Add"));
            Set(panel, "m_serverSelectionDropdown", servers);
            Set(panel, "m_menuStackController", stack);

            var screen = accounts.AddComponent<AvatarSelectionScreenController>();
            Set(screen, "m_serverSelectionDropdown", servers);
            var info = Widget<AnimatedTextObject>(accounts, "ServerInfo");
            // The animated text gets its TextMeshProUGUI on its own object.
            Set(info, "m_text", info.gameObject.AddComponent<TextMeshProUGUI>());
            Set(screen, "m_serverInfoText", info);
            Set(screen, "m_webViewSignIn", webViewSignIn);
            Set(screen, "m_webViewPage", webView.transform);
            // This field takes the controller, while the web view field above takes the page's
            // transform.
            Set(screen, "m_deviceCodeFlowPage", deviceCodeFlow);
            Set(screen, "m_pincodeController", pincodeController);
            Set(screen, "m_pincodeControllerRectTransfom", pincode.transform);
            Set(screen, "m_menuController", stack);
            Set(screen, "m_addServerPanel", panel);
            Set(screen, "m_addServerButton", Widget<Button>(accounts, "AddServer"));
            // The add-account button calls the screen directly rather than through a serialized
            // reference.
            Widget<Button>(accounts, "AddAccount").onClick.AddListener(screen.AddAccount);

            var list = accounts.AddComponent<AccountListController>();
            Set(list, "m_avatarSelectionScreen", screen);
            Set(list, "m_serverNameText", Widget<TextMeshProUGUI>(accounts, "ServerName"));
            Set(list, "m_accountButtonsParent", Node(accounts, "List").transform);
            Set(list, "m_serverSelectionDropdown", servers);
            // The account button template sits under the placeholders, not under the list parent,
            // so the template itself is not among the listed accounts.
            var template = Widget<Button>(s_placeholders, "Account");
            // Called only for the Name text it leaves under the template; the returned component
            // is not kept.
            Widget<TextMeshProUGUI>(template.gameObject, "Name");
            Set(list, "m_accountButtonTemplate", template);
            // Pincode and Accounts get no Back button; on the others Back pops the stack.
            foreach (var page in new[] { addServer, webView, deviceCode })
            {
                Widget<Button>(page, "Back").onClick.AddListener(stack.PopMenuPage);
            }
        }

        /// <summary>
        /// The AR project list's server choice and sign-in button, the web view over the canvas and
        /// the device-code page.
        /// </summary>
        private static void BuildARSignIn(GameObject canvas, UIProjectListScreen list, out WebViewService webViewService)
        {
            list.ServerSelection = ServerDropdown(list.gameObject);
            list.SignInButton = Widget<Button>(list.gameObject, "SignIn");

            var webView = Node(canvas, "WebView");
            // The AR web view starts hidden.
            webView.SetActive(false);
            webViewService = webView.AddComponent<WebViewService>();
            Set(webViewService, "m_webView", webView.AddComponent<CanvasWebViewPrefab>());
            Set(webViewService, "m_closeButton", Widget<Button>(webView, "Close"));
            // The AR web-view sign-in sits on a separate node from the web view service.
            list.WebViewSignIn = Node(canvas, "WebViewSignIn").AddComponent<WebViewSignInAR>();

            var deviceCode = Node(canvas, "DeviceCode");
            list.DeviceCodeFlow = deviceCode.AddComponent<DeviceCodeFlowScreenControllerAR>();
            Set(list.DeviceCodeFlow, "m_page", deviceCode.AddComponent<Page>());
            Set(list.DeviceCodeFlow, "m_codeText", Widget<TextMeshProUGUI>(deviceCode, "Code"));
            Set(list.DeviceCodeFlow, "m_loadingIndicator", Node(deviceCode, "Loading"));
            // Whatever the device-code controller still lacks is filled by FillReferences.
            FillReferences(list.DeviceCodeFlow);
        }

        /// <summary>The hand menu's exit button's tooltip.</summary>
        private static void ExitButton(HandMenuExitButton button)
        {
            var tooltip = Widget<TooltipOnObject>(button.gameObject, "Tooltip");
            Set(tooltip, "m_text", tooltip.gameObject.AddComponent<TextMeshProUGUI>());
            Set(button, "m_tooltip", tooltip);
            // One tooltip object serves both cases; the button picks which of these two texts to
            // show.
            Set(button, "m_tooltipTextExitApp", "Sign out");
            Set(button, "m_tooltipTextExitProject", "Close the project");
        }

        private static ServerSelectionDropdown ServerDropdown(GameObject parent)
        {
            var dropdown = Widget<TMP_Dropdown>(parent, "Server");
            // The caption text shows the current selection.
            dropdown.captionText = Widget<TextMeshProUGUI>(dropdown.gameObject, "Caption");
            var servers = dropdown.gameObject.AddComponent<ServerSelectionDropdown>();
            Set(servers, "m_dropdown", dropdown);
            return servers;
        }

        private static GameObject Page(GameObject menu, string name)
        {
            var page = Node(menu, name);
            // Pages start inactive; the menu stack activates them.
            page.SetActive(false);
            return page;
        }
    }
}
