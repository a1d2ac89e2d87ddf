// Stand-in for UnityEngine.Events: a list of listeners that Invoke calls in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// This stub has no RemoveListener or RemoveAllListeners, unlike Unity's UnityEvent.
    /// </summary>
    public class UnityEvent
    {
        private List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToList()) listener();
        }

        internal UnityEvent Copy(Func<UnityAction, UnityAction> copy)
        {
            var e = (UnityEvent)Activator.CreateInstance(GetType());
            e._listeners = _listeners.Select(copy).ToList();
            return e;
        }
    }
}
