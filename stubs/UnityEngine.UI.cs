// Stand-in for Unity UI (UnityEngine.UI): the Text and Slider components hold their values and draw
// nothing.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        public float value;
    }
}
