using UnityEngine;

/// <summary>
/// The blue fish bonus: it collects points for the player while it is active.
/// </summary>
public class BlueFishBonus : MonoBehaviour
{
}
