// Stand-in for the Unity engine (UnityEngine.Camera): projection settings and the screen-to-world
// mapping, orthographic or perspective (the engine's default field of view). Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        private const float FieldOfView = 60f;

        /// <summary>The screen's centre is on the camera's axis; z is the distance in front. A perspective
        /// camera's view widens with that distance.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographic ? orthographicSize : position.z * (float)System.Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
            float unitsPerPixel = Screen.height == 0 ? 0f : halfHeight * 2f / Screen.height;
            var local = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
