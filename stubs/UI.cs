// Stand-in for the Unity engine's UI, events and serialization namespaces: the members src/ uses.
namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.Serialization
{
    // src/ only names this namespace.
    public class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}
