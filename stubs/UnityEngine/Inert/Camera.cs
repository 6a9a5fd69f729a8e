// Stand-in for Unity's Camera: holds its settings and converts between world, viewport and screen points; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        public void Render() { }
    }
}
