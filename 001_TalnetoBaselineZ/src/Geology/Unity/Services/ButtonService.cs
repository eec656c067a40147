/*
 * Sends and receives button states across users: the constructor registers one handler under a
 * fixed command name, sends go out under that name, and a received state reaches only the helper
 * registered under the same button name.
 */
using System.Collections.Generic;
using Talneto.BaselineZ.Geology.Unity.Viewer.Label;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Geology.Unity.Services
{
    /// <summary>
    /// Keeps shared buttons in step between users: a state sent for a name reaches, through the
    /// generic data commands, the button of that name of every user.
    /// </summary>
    public class ButtonService : IButtonService
    {
        private const string ButtonStateCommand = "ButtonState";

        private readonly IGenericCommandDataService m_genericCommandService;
        /// <summary>
        /// Keyed by button.Name, so adding a second button with the same name replaces the first,
        /// and removing either one clears that name's entry.
        /// </summary>
        private readonly Dictionary<string, SquareButtonARHololensHelper> m_buttons = new Dictionary<string, SquareButtonARHololensHelper>();

        public ButtonService(IGenericCommandDataService genericCommandService)
        {
            m_genericCommandService = genericCommandService;
            // The handler is registered before any button is added, so a state that arrives for a
            // name with no registered button is dropped.
            m_genericCommandService.RegisterHandler<string, bool>(ButtonStateCommand, OnButtonState);
        }

        public void AddToButtonCollection(SquareButtonARHololensHelper button)
        {
            m_buttons[button.Name] = button;
        }

        public void RemoveButtonFromCollection(SquareButtonARHololensHelper button)
        {
            m_buttons.Remove(button.Name);
        }

        public void SendbuttonState(string name, bool state)
        {
            // Only sends the state; this method does not call the local button itself.
            m_genericCommandService.SendData(ButtonStateCommand, name, state);
        }

        private void OnButtonState(string name, bool state)
        {
            // Unknown names and null entries are skipped rather than throwing.
            if (m_buttons.TryGetValue(name, out var button) && button != null)
            {
                button.SendButtonEvent(state);
            }
        }
    }
}
