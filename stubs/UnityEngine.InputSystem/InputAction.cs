// Stand-in for UnityEngine.InputSystem: the callback context that the scene's player input hands
// to the scripts' action methods, made by the host from a typed command.
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object _value;

            public CallbackContext(object value, InputActionPhase phase)
            {
                _value = value;
                this.phase = phase;
            }

            public InputActionPhase phase { get; }

            public T ReadValue<T>() where T : struct => _value is T v ? v : default;

            public bool ReadValueAsButton() => _value is bool b && b;
        }
    }
}
