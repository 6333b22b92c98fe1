// Stand-in for the Unity engine (UnityEngine.SpriteRenderer): keeps its tint colour.
// Nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }
}
