// Stand-in for the editor's UnityEditor.Events.UnityEventTools: what wiring a listener in the
// inspector stores in a scene or prefab, a persistent listener (its target object and method name).
// The host's scene builder wires the prefabs' events with it, as their authors did in the editor.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.AddPersistent(call); }
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.AddPersistent(call); }
        public static void AddIntPersistentListener(UnityEvent unityEvent, UnityAction<int> call, int argument) { unityEvent.AddPersistent(call, argument); }
    }
}
