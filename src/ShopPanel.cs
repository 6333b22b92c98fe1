/*
 * Runs the in-game shop screen, which has two tabs of timed bonus products, blue and green, each
 * with six purchase buttons. Each time the panel is enabled it fills in localized labels, builds
 * the GUI for the selected tab, refreshes the remaining-time text and asks for an AdMob
 * interstitial. Tab buttons change m_currentPage and rebuild the GUI. Item buttons start a store
 * purchase through WebServicesHelpers, and on success add seconds to the shared bonus time on
 * GamePlaySceneController, or set the infinite blue flag. Update then re-renders the countdown
 * every frame from those shared values.
 */
using UnityEngine;
using UnityEngine.UI;
using Cyvatix.Core;
using Cyvatix.Localization;
using Text = UnityEngine.UI.Text;

public class ShopPanel : MonoBehaviour
{
	/// <summary>
	/// Chooses which tab UpdateGUI shows and which bonus time UpdateTimer renders.
	/// </summary>
	private enum Page
	{
		BLUE_BONUS,
		GREEN_BONUS
	}

	[SerializeField]
	private Text m_titleText = null;
	
	[SerializeField]
	private Text m_hintText = null;

	[SerializeField]
	private Text m_bonusDescriptionText = null;

	[SerializeField]
	private Text m_restorePurchasesButtonText = null;

	[SerializeField]
	private Text m_timerText = null;

	/// <summary>
	/// Each tab has a normal and a highlighted button object, and UpdateGUI activates exactly one
	/// of each pair to mark the selected tab.
	/// </summary>
	[SerializeField]
	private Button m_blueBonusButtonNormal = null;
	
	[SerializeField]
	private Button m_blueBonusButtonHighlighted = null;
	
	[SerializeField]
	private Button m_greenBonusButtonNormal = null;
	
	[SerializeField]
	private Button m_greenBonusButtonHighlighted = null;

	/// <summary>
	/// Containers for each tab's item buttons; UpdateGUI finds those buttons by their GameObject
	/// names inside these.
	/// </summary>
	[SerializeField]
	private Transform m_blueBonusPage = null;

	[SerializeField]
	private Transform m_greenBonusPage = null;


	/// <summary>
	/// Not reset in OnEnable, so reopening the shop keeps the last selected tab.
	/// </summary>
	private Page m_currentPage = Page.BLUE_BONUS;
	
	
	/// <summary>
	/// The header texts do not depend on the tab, so they are set here once per enable rather than
	/// in UpdateGUI.
	/// </summary>
	private void OnEnable()
	{
		m_titleText.text = SingletonGlobal<LocalizationManager>.Instance.GetText("shop_txt_header");
		m_hintText.text = SingletonGlobal<LocalizationManager>.Instance.GetText("shop_txt_ad_off");
		m_restorePurchasesButtonText.text = SingletonGlobal<LocalizationManager>.Instance.GetText("shop_btn_restore");

		UpdateGUI();
		UpdateTimer();

		// Runs on every enable; WebServicesHelpers returns early when ads are turned off.
		WebServicesHelpers.ShowAdMobInterstitial();
	}

	/// <summary>
	/// Rebuilds the timer text every frame so it follows the current values of the shared bonus
	/// time fields.
	/// </summary>
	private void Update()
	{
		UpdateTimer();
	}
	
	public void OnCloseButtonClick()
	{
		GamePlaySceneController.Instance.MenuPanel = true;
		GamePlaySceneController.Instance.ShopPanel = false;
	}

	/// <summary>
	/// Of the restored aliases, only ScoreAutomatic6 is acted on here. It marks the blue bonus as
	/// infinite and creates the blue bonus object if none exists, then rebuilds the GUI so the blue
	/// items become non-interactable.
	/// </summary>
	public void OnRestorePurchasesButtonClick()
	{
		WebServicesHelpers.RestorePurchases((result, aliases) => 
		{
			if (result)
			{
				foreach (var a in aliases)
				{
					if (a == "ScoreAutomatic6")
					{
						GamePlaySceneController.Instance.BlueBonusInfinite = true;
						if (Bonuses.Instance.Get<BlueFishBonus>() == null)
							Bonuses.Instance.AddBlueBonus(0);

						UpdateGUI();
					}
				}
			}
		});
	}

	public void OnBlueBonusButtonClick()
	{
		m_currentPage = Page.BLUE_BONUS;
		UpdateGUI();
	}
	
	public void OnGreenBonusButtonClick()
	{
		m_currentPage = Page.GREEN_BONUS;
		UpdateGUI();
	}

	/// <summary>
	/// Blue items 1 to 5 add seconds to the blue bonus time, which GetTimeFormatedString renders.
	/// For example, 3600 shows as one hour.
	/// </summary>
	public void OnBlueBonusItem01ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ScoreAutomatic1", (result) => 
		{
			if (result)
				AddBlueBonusTime(3600);
		});
	}

	public void OnBlueBonusItem02ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ScoreAutomatic2", (result) => 
		{
			if (result)
				AddBlueBonusTime(7200);
		});
	}

	public void OnBlueBonusItem03ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ScoreAutomatic3", (result) => 
		{
			if (result)
				AddBlueBonusTime(36000);
		});
	}

	public void OnBlueBonusItem04ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ScoreAutomatic4", (result) => 
		{
			if (result)
				AddBlueBonusTime(86400);
		});
	}

	/// <summary>
	/// 604800 seconds is 7 days, which GetTimeFormatedString renders as "7 &lt;day&gt; 0
	/// &lt;second&gt;", because zero hours and minutes are skipped.
	/// </summary>
	public void OnBlueBonusItem05ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ScoreAutomatic5", (result) => 
		{
			if (result)
				AddBlueBonusTime(604800);
		});
	}

	/// <summary>
	/// Item 6 adds no time; it sets the infinite flag, which UpdateTimer and UpdateGUI check before
	/// anything else on the blue tab.
	/// </summary>
	public void OnBlueBonusItem06ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ScoreAutomatic6", (result) => 
		{
			if (result)
			{
				GamePlaySceneController.Instance.BlueBonusInfinite = true;
				if (Bonuses.Instance.Get<BlueFishBonus>() == null)
					Bonuses.Instance.AddBlueBonus(0);
				UpdateGUI();
			}
		});
	}

	/// <summary>
	/// Green items add seconds to the green bonus time. For example, 300 is five minutes and 18000
	/// is five hours.
	/// </summary>
	public void OnGreenBonusItem01ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ObstacleIgnoring1", (result) => 
		{
			if (result)
				AddGreenBonusTime(300);
		});
	}
	
	public void OnGreenBonusItem02ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ObstacleIgnoring2", (result) => 
		{
			if (result)
				AddGreenBonusTime(600);
		});
	}
	
	public void OnGreenBonusItem03ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ObstacleIgnoring3", (result) => 
		{
			if (result)
				AddGreenBonusTime(1800);
		});
	}
	
	public void OnGreenBonusItem04ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ObstacleIgnoring4", (result) => 
		{
			if (result)
				AddGreenBonusTime(3600);
		});
	}
	
	public void OnGreenBonusItem05ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ObstacleIgnoring5", (result) => 
		{
			if (result)
				AddGreenBonusTime(7200);
		});
	}
	
	public void OnGreenBonusItem06ButtonClick()
	{
		WebServicesHelpers.PurchaseProduct("ObstacleIgnoring6", (result) => 
		{
			if (result)
				AddGreenBonusTime(18000);
		});
	}

	/// <summary>
	/// Adds to the running total on GamePlaySceneController, so repeated purchases accumulate. A
	/// blue bonus object is created with argument 0 only when Get finds none, so a second purchase
	/// does not add another one.
	/// </summary>
	private void AddBlueBonusTime(int time)
	{
		GamePlaySceneController.Instance.BlueBonusTime += time;
		if (Bonuses.Instance.Get<BlueFishBonus>() == null)
			Bonuses.Instance.AddBlueBonus(0);
	}

	/// <summary>
	/// Same pattern as AddBlueBonusTime, but for the green time and the GreenFishBonus object.
	/// </summary>
	private void AddGreenBonusTime(int time)
	{
		GamePlaySceneController.Instance.GreenBonusTime += time;
		if (Bonuses.Instance.Get<GreenFishBonus>() == null)
			Bonuses.Instance.AddGreenBonus(0);
	}
	
	/// <summary>
	/// Returns the first T on the given component's own GameObject whose GameObject name matches,
	/// or null. The cast to Component means T must be a component type at runtime for the name
	/// check to work.
	/// </summary>
	private T FindComponent<T>(Component component, string name) where T : class
	{
		T[] components = component.GetComponents<T>();
		foreach (var c in components)
		{
			if ((c as Component).gameObject.name == name)
				return c;
		}
		return null;
	}
	
	/// <summary>
	/// Searches the component's own GameObject and its descendants, and returns the first T whose
	/// GameObject name matches, or null. With the default GetComponentsInChildren overload, objects
	/// on inactive GameObjects are skipped.
	/// </summary>
	private T FindComponentInChildren<T>(Component component, string name) where T : class
	{
		T[] components = component.GetComponentsInChildren<T>();
		foreach (var c in components)
		{
			if ((c as Component).gameObject.name == name)
				return c;
		}
		return null;
	}

	/// <summary>
	/// First resets both tabs to the unselected state, then the switch re-enables only the current
	/// tab's highlighted button and page. Without this reset step, switching tabs would leave the
	/// previous page visible.
	/// </summary>
	private void UpdateGUI()
	{
		m_blueBonusButtonNormal.gameObject.SetActive(true);
		m_blueBonusButtonHighlighted.gameObject.SetActive(false);
		
		m_greenBonusButtonNormal.gameObject.SetActive(true);
		m_greenBonusButtonHighlighted.gameObject.SetActive(false);

		m_blueBonusPage.gameObject.SetActive(false);
		m_greenBonusPage.gameObject.SetActive(false);

		switch (m_currentPage)
		{
			case Page.BLUE_BONUS:
			{
				m_bonusDescriptionText.text = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_score_automatic_description");

				m_blueBonusButtonNormal.gameObject.SetActive(false);
				m_blueBonusButtonHighlighted.gameObject.SetActive(true);

				m_blueBonusPage.gameObject.SetActive(true);
				
				// The page is activated on the line above before this lookup, because
				// GetComponentsInChildren skips inactive GameObjects by default and would
				// otherwise return no buttons.
				var buttons = m_blueBonusPage.GetComponentsInChildren<Button>();
				foreach (var b in buttons)
				{
					if (b.gameObject.name == "Item01Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_score_automatic01_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						// The price stays "-" until RequestProducts has stored a price for this
						// alias in mInApps.
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ScoreAutomatic1"))
							priceText = WebServicesHelpers.mInApps["ScoreAutomatic1"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;

						// Once the infinite blue bonus is owned, timed blue items can no longer be
						// bought. Nothing on this path sets interactable back to true.
						if (GamePlaySceneController.Instance.BlueBonusInfinite)
							b.interactable = false;
					}
					else if (b.gameObject.name == "Item02Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_score_automatic02_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ScoreAutomatic2"))
							priceText = WebServicesHelpers.mInApps["ScoreAutomatic2"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;

						if (GamePlaySceneController.Instance.BlueBonusInfinite)
							b.interactable = false;
					}
					else if (b.gameObject.name == "Item03Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_score_automatic03_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ScoreAutomatic3"))
							priceText = WebServicesHelpers.mInApps["ScoreAutomatic3"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;

						if (GamePlaySceneController.Instance.BlueBonusInfinite)
							b.interactable = false;
					}
					else if (b.gameObject.name == "Item04Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_score_automatic04_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ScoreAutomatic4"))
							priceText = WebServicesHelpers.mInApps["ScoreAutomatic4"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;

						if (GamePlaySceneController.Instance.BlueBonusInfinite)
							b.interactable = false;
					}
					else if (b.gameObject.name == "Item05Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_score_automatic05_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ScoreAutomatic5"))
							priceText = WebServicesHelpers.mInApps["ScoreAutomatic5"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;

						if (GamePlaySceneController.Instance.BlueBonusInfinite)
							b.interactable = false;
					}
					else if (b.gameObject.name == "Item06Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_score_automatic06_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;

						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ScoreAutomatic6"))
							priceText = WebServicesHelpers.mInApps["ScoreAutomatic6"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;

						// The sold tag is shown or hidden with the components' enabled flags
						// instead of SetActive. Their GameObjects stay active, so this child
						// lookup keeps finding them on later rebuilds.
						var soldTagImage = FindComponentInChildren<Image>(b, "SoldTagImage");
						var soldText = FindComponentInChildren<Text>(soldTagImage, "SoldText");
						soldText.text = SingletonGlobal<LocalizationManager>.Instance.GetText("shop_txt_sold");

						// For example, after a successful restore of ScoreAutomatic6 this branch
						// shows the localized sold label and blocks the button.
						if (GamePlaySceneController.Instance.BlueBonusInfinite)
						{
							soldTagImage.enabled = true;
							soldText.enabled = true;
							b.interactable = false;
						}
						else
						{
							soldTagImage.enabled = false;
							soldText.enabled = false;
						}
					}
				}

				break;
			}
			case Page.GREEN_BONUS:
			{
				// The green tab has no infinite product, so its buttons get labels and prices only
				// and are never made non-interactable here.
				m_bonusDescriptionText.text = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_obstacle_ignoring_description");
				
				m_greenBonusButtonNormal.gameObject.SetActive(false);
				m_greenBonusButtonHighlighted.gameObject.SetActive(true);
				
				m_greenBonusPage.gameObject.SetActive(true);
				
				var buttons = m_greenBonusPage.GetComponentsInChildren<Button>();
				foreach (var b in buttons)
				{
					if (b.gameObject.name == "Item01Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_obstacle_ignoring01_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ObstacleIgnoring1"))
							priceText = WebServicesHelpers.mInApps["ObstacleIgnoring1"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;
					}
					else if (b.gameObject.name == "Item02Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_obstacle_ignoring02_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ObstacleIgnoring2"))
							priceText = WebServicesHelpers.mInApps["ObstacleIgnoring2"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;
					}
					else if (b.gameObject.name == "Item03Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_obstacle_ignoring03_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ObstacleIgnoring3"))
							priceText = WebServicesHelpers.mInApps["ObstacleIgnoring3"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;
					}
					else if (b.gameObject.name == "Item04Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_obstacle_ignoring04_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ObstacleIgnoring4"))
							priceText = WebServicesHelpers.mInApps["ObstacleIgnoring4"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;
					}
					else if (b.gameObject.name == "Item05Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_obstacle_ignoring05_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ObstacleIgnoring5"))
							priceText = WebServicesHelpers.mInApps["ObstacleIgnoring5"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;
					}
					else if (b.gameObject.name == "Item06Button")
					{
						string descriptionText = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_obstacle_ignoring06_name");
						var descriptionTextText = FindComponentInChildren<Text>(b, "DescriptionText");
						descriptionTextText.text = descriptionText;
						
						string priceText = "-";
						if (WebServicesHelpers.mInApps.ContainsKey("ObstacleIgnoring6"))
							priceText = WebServicesHelpers.mInApps["ObstacleIgnoring6"];
						var priceTextText = FindComponentInChildren<Text>(b, "PriceText");
						priceTextText.text = priceText;
					}
				}

				break;
			}
		}
	}

	/// <summary>
	/// Called from OnEnable and every Update. It reads the shared bonus time for the selected tab
	/// and formats it.
	/// </summary>
	private void UpdateTimer()
	{
		switch (m_currentPage)
		{
			case Page.BLUE_BONUS:
				if (GamePlaySceneController.Instance.BlueBonusInfinite)
				{
					// When the blue bonus is infinite, the timer shows item 6's localized name
					// instead of a countdown.
					m_timerText.text = SingletonGlobal<LocalizationManager>.Instance.GetText("items_txt_score_automatic06_name");
				}
				else
				{
					m_timerText.text = GetTimeFormatedString(GamePlaySceneController.Instance.BlueBonusTime);
				}
				break;
			case Page.GREEN_BONUS:
				m_timerText.text = GetTimeFormatedString(GamePlaySceneController.Instance.GreenBonusTime);
				break;
			// Only reached for a Page value outside the two named members.
			default:
				m_timerText.text = "-";
				break;
		}
	}

	/// <summary>
	/// Splits seconds into days, hours, minutes and leftover seconds, and adds only the nonzero
	/// larger units. For example, 90061 gives 1 day (86400), leaving 3661, then 1 hour, leaving 61,
	/// then 1 minute, leaving 1. The result is "1 &lt;day&gt; 1 &lt;hour&gt; 1 &lt;minute&gt; 1
	/// &lt;second&gt;".
	/// </summary>
	private string GetTimeFormatedString(int timeInSeconds)
	{
		int time = timeInSeconds;
		
		int daysCount = time / 86400;
		if (daysCount > 0)
			time -= daysCount * 86400;
		
		int hoursCount = time / 3600;
		if (hoursCount > 0)
			time -= hoursCount * 3600;
		
		int minutesCount = time / 60;
		if (minutesCount > 0)
			time -= minutesCount * 60;
		
		string timeString = string.Empty;
		
		if (daysCount > 0)
			timeString += string.Format("{0} {1} ", daysCount, SingletonGlobal<LocalizationManager>.Instance.GetText("gui_txt_counter_day"));
		
		if (hoursCount > 0)
			timeString += string.Format("{0} {1} ", hoursCount, SingletonGlobal<LocalizationManager>.Instance.GetText("gui_txt_counter_hour"));
		
		if (minutesCount > 0)
			timeString += string.Format("{0} {1} ", minutesCount, SingletonGlobal<LocalizationManager>.Instance.GetText("gui_txt_counter_minute"));
		
		// Seconds are always appended, so 0 renders as "0 <second>". A negative input such as -90
		// yields no positive unit counts and renders as "-90 <second>".
		timeString += string.Format("{0} {1}", time, SingletonGlobal<LocalizationManager>.Instance.GetText("gui_txt_counter_second"));
		
		return timeString;
	}
}
