// Stand-in for the Unity engine's UI components: what the project reads and sets of them.
namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text;
    }

    public class Button : Behaviour {
        public bool interactable = true;
    }

    public class Image : Behaviour {
        public float fillAmount;
    }
}
