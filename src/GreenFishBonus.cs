using UnityEngine;

/// <summary>
/// The green fish bonus: it lets the player pass through obstacles while it is active.
/// </summary>
public class GreenFishBonus : MonoBehaviour
{
}
