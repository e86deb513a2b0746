// Stand-in for the game engine's UI components (UnityEngine.UI): what they hold, not how they draw.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Button : Behaviour { }
}
