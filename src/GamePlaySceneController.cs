/*
 * The start of the game's scene: shows and hides its panels and runs the level's gameplay session.
 */
using UnityEngine;
using Cyvatix.Core;
using Cyvatix.Gameplay;

public class GamePlaySceneController : SingletonLocal<GamePlaySceneController>
{
	[SerializeField]
	private GameObject m_startPanel = null;

	[SerializeField]
	private GameObject m_hud = null;

	[SerializeField]
	private GameplayBase m_gameplay = null;

	private bool m_started = false;

	public bool StartPanel
	{
		get { return m_startPanel.activeSelf; }
		set { m_startPanel.SetActive(value); }
	}

	public bool HUD
	{
		get { return m_hud.activeSelf; }
		set { m_hud.SetActive(value); }
	}

	/// <summary>
	/// True once the level has been started.
	/// </summary>
	public bool Started
	{
		get { return m_started; }
	}

	public void StartLevel()
	{
		m_started = m_gameplay.Run();
	}

	public void ContinueLevel()
	{
		m_gameplay.Resume();
	}
}
