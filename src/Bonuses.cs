/*
 * Holds the game's active bonuses as child objects, one component each, in the order of the bonus
 * bar.
 */
using UnityEngine;
using Cyvatix.Core;

public class Bonuses : SingletonLocal<Bonuses>
{
	/// <summary>
	/// The active bonus of that type, or null.
	/// </summary>
	public T Get<T>() where T : MonoBehaviour
	{
		return GetComponentInChildren<T>();
	}

	/// <summary>
	/// Adds a blue fish bonus at the given place in the bonus bar.
	/// </summary>
	public void AddBlueBonus(int index)
	{
		Add<BlueFishBonus>(index);
	}

	/// <summary>
	/// Adds a green fish bonus at the given place in the bonus bar.
	/// </summary>
	public void AddGreenBonus(int index)
	{
		Add<GreenFishBonus>(index);
	}

	private void Add<T>(int index) where T : MonoBehaviour
	{
		var bonus = new GameObject(typeof(T).Name);
		bonus.transform.SetParent(transform, false);
		bonus.transform.SetSiblingIndex(index);
		bonus.AddComponent<T>();
	}
}
