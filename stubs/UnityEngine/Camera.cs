// Stand-in for the Unity engine (UnityEngine.Camera): projection settings and the orthographic
// screen-to-world mapping. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefaultTagged("MainCamera"); } }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        /// <summary>Orthographic mapping: the screen's centre is the camera's position; z is the distance in front.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = Screen.height == 0 ? 0f : orthographicSize * 2f / Screen.height;
            var local = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = orthographicSize == 0 ? 0f : Screen.height / (orthographicSize * 2f);
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x * pixelsPerUnit + Screen.width / 2f, local.y * pixelsPerUnit + Screen.height / 2f, local.z);
        }
    }

    internal static class CameraLookup
    {
        internal static Camera FirstOrDefaultTagged(this Camera[] cameras, string tag)
        {
            foreach (var c in cameras) if (c.CompareTag(tag)) return c;
            return null;
        }
    }
}
