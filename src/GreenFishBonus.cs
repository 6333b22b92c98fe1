using UnityEngine;

/// <summary>
/// Marks an active green fish bonus in the bonus bar; the shop adds it through Bonuses when green
/// fish time is bought and none is there yet.
/// </summary>
public class GreenFishBonus : MonoBehaviour
{
}
