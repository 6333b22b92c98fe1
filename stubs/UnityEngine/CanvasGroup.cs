// Stand-in for the Unity engine (UnityEngine.CanvasGroup): the group's alpha and input flags, kept
// as values. Nothing is drawn and no raycast is made.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
