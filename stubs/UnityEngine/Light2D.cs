// Stand-in for Unity's Universal Render Pipeline 2D lights (UnityEngine.Rendering.Universal).
namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
    }
}
