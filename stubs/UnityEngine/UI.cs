// Stands in for the Unity engine's UI module so that the game's scripts build and run outside it:
// the UI objects hold their values; nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// A label.
    /// </summary>
    public class Text : Behaviour
    {
        public string text;
    }

    /// <summary>
    /// A picture, such as a button's icon.
    /// </summary>
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>
    /// A slider's value.
    /// </summary>
    public class Slider : Behaviour
    {
        public float value;
    }
}
