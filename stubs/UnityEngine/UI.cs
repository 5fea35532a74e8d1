// Stand-in for Unity's UI (UnityEngine.UI.dll): the members that the game's scripts call.
namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color { get; set; } = Color.white;

        /// <summary>
        /// The alpha that the last CrossFadeAlpha fades to, read by the host.
        /// </summary>
        public float alpha { get; private set; } = 1;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            this.alpha = alpha;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Slider : Component
    {
        float sliderValue;

        public float value
        {
            get { return sliderValue; }
            set { sliderValue = System.Math.Max(0, System.Math.Min(1, value)); }
        }
    }
}
