/*
 * A contract of requests carried as events: connecting a menu or the aura, toggling the aura and
 * changing its height offset are raised for listeners to act on.
 */
using System;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts.Services
{
    /// <summary>
    /// Connects menus to the aura around the user.
    /// </summary>
    public interface IUIAuraService
    {
        event Action<UIAuraMenuConnection> UIConnectionRequest;

        event Action<UIAuraMenuConnection> AuraConnectionRequest;

        event Action<bool> UIAuraToggleRequest;

        event Action<float> UIAuraHeightOffsetChanged;

        float Offset { get; set; }

        void SetAuraConnection(UIAuraMenuConnection connection);

        void ConnectUI(UIAuraMenuConnection connection);
    }
}
