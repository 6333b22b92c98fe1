// Stand-in for the Unity engine (UnityEngine.Camera): projection settings and the orthographic
// screen-to-world mapping. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        /// <summary>Orthographic mapping: the screen's centre is the camera's position; z is the distance in front.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = Screen.height == 0 ? 0f : orthographicSize * 2f / Screen.height;
            var local = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
