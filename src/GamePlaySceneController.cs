/*
 * The start of the game's scene: shows and hides its panels and runs the level's gameplay session.
 */
using System.Collections;
using UnityEngine;
using Cyvatix.Core;
using Cyvatix.Gameplay;
using Cyvatix.WebServices;

public class GamePlaySceneController : SingletonLocal<GamePlaySceneController>
{
	[SerializeField]
	private GameObject m_startPanel = null;

	[SerializeField]
	private GameObject m_hud = null;

	[SerializeField]
	private GameObject m_menuPanel = null;

	[SerializeField]
	private GameObject m_shopPanel = null;

	[SerializeField]
	private GameObject m_loadingProgress = null;

	[SerializeField]
	private GameplayBase m_gameplay = null;

	private bool m_started = false;

	/// <summary>
	/// True once any purchase is made: no more ads are shown.
	/// </summary>
	public bool AdOff { get; set; }

	/// <summary>
	/// True once the blue fish bonus is bought for ever.
	/// </summary>
	public bool BlueBonusInfinite { get; set; }

	/// <summary>
	/// Seconds of blue fish bonus bought.
	/// </summary>
	public int BlueBonusTime { get; set; }

	/// <summary>
	/// Seconds of green fish bonus bought.
	/// </summary>
	public int GreenBonusTime { get; set; }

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

	public bool MenuPanel
	{
		get { return m_menuPanel.activeSelf; }
		set { m_menuPanel.SetActive(value); }
	}

	public bool ShopPanel
	{
		get { return m_shopPanel.activeSelf; }
		set { m_shopPanel.SetActive(value); }
	}

	public bool LoadingProgress
	{
		get { return m_loadingProgress.activeSelf; }
		set { m_loadingProgress.SetActive(value); }
	}

	/// <summary>
	/// True once the level has been started.
	/// </summary>
	public bool Started
	{
		get { return m_started; }
	}

	/// <summary>
	/// Asks the store for its products once it is connected, so the shop can show their prices.
	/// </summary>
	private IEnumerator Start()
	{
		IConnection store = WebServiceUtils.Connection(WrapperType.OPEN_IAB);
		while (!store.IsConnected)
		{
			yield return null;
		}
		WebServicesHelpers.RequestProducts();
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
