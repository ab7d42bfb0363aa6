// Stand-in for the Unity engine's UI components: they hold what would be drawn, and draw nothing.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Image image;
        /// <summary>What the scene wired to the button; a press calls it.</summary>
        public System.Action onClick;
    }
}
