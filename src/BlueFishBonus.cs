using UnityEngine;

/// <summary>
/// Marks an active blue fish bonus in the bonus bar; the shop adds it through Bonuses when blue
/// fish time is bought and none is there yet.
/// </summary>
public class BlueFishBonus : MonoBehaviour
{
}
