// Stand-in for the InControl input library, not InControl itself: action sets whose actions are bound
// to controls of the active device, and a device whose controls the host presses and releases.
using System.Collections.Generic;

namespace InControl
{
    public enum InputControlType
    {
        None,
        DPadUp,
        DPadDown
    }

    public sealed class InputDevice
    {
        readonly HashSet<InputControlType> pressed = new HashSet<InputControlType>();

        /// <summary>Host side: holds a control down until Release.</summary>
        public void Press(InputControlType control) => pressed.Add(control);

        public void Release(InputControlType control) => pressed.Remove(control);

        internal bool IsPressed(InputControlType control) => pressed.Contains(control);
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; } = new InputDevice();
    }

    public abstract class PlayerActionSet
    {
        protected PlayerAction CreatePlayerAction(string name) => new PlayerAction();
    }

    public sealed class PlayerAction
    {
        readonly List<InputControlType> bindings = new List<InputControlType>();

        public bool IsPressed => bindings.Exists(InputManager.ActiveDevice.IsPressed);

        public void AddDefaultBinding(InputControlType control) => bindings.Add(control);

        public static implicit operator bool(PlayerAction action) => action != null && action.IsPressed;
    }

    public class BindingSource { }

    public class BindingListenOptions { }
}
