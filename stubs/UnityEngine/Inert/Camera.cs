// Stand-in for Unity's Camera: holds its settings and converts between world, viewport and screen points; nothing is drawn, but its scripts get OnRenderImage.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera, among live and active ones, whose object is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        private int PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        private int PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect
        {
            get { return PixelHeight > 0 ? (float)PixelWidth / PixelHeight : 1f; }
        }

        private static readonly System.Collections.Generic.List<Camera> s_cameras = new System.Collections.Generic.List<Camera>();

        public Camera() { s_cameras.Add(this); }

        // Nothing is drawn: the scripts on the camera's object get OnRenderImage with a blank picture of the target's size.
        public void Render()
        {
            var target = targetTexture ?? new RenderTexture(PixelWidth, PixelHeight, 24, RenderTextureFormat.ARGB32);
            foreach (var c in gameObject.m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed && ((MonoBehaviour)c).isActiveAndEnabled)
                    Messages.Send(c, "OnRenderImage", typeof(RenderTexture), typeof(RenderTexture), target, target);
        }

        // Once a frame, as the engine does, every enabled camera renders.
        internal static void RenderEnabled()
        {
            s_cameras.RemoveAll(c => c.m_destroyed);
            foreach (var c in s_cameras.ToArray())
                if (c.isActiveAndEnabled) c.Render();
        }

        // Settings and placement are copied, as the engine does.
        public void CopyFrom(Camera other)
        {
            targetTexture = other.targetTexture;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            fieldOfView = other.fieldOfView;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        // Half the view's height at a distance in front of the camera.
        private float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }
    }
}
