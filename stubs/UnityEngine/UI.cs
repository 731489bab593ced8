// Stand-in for Unity's uGUI package (UnityEngine.UI): the Slider the health bar fills.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0f;
        public float maxValue = 1f;

        /// <summary>Kept between minValue and maxValue.</summary>
        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}
