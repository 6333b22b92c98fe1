/*
 * Start-screen panel that shows a localized tutorial hint, and on the start button either
 * continues an already started level or shows the HUD and starts a new one.
 */
using UnityEngine;
using UnityEngine.UI;
using Cyvatix.Core;
using Cyvatix.Localization;
using Text = UnityEngine.UI.Text;

public class StartPanel : MonoBehaviour
{
	[SerializeField]
	private Text m_hintText = null;
	
	private void OnEnable()
	{
		m_hintText.text = SingletonGlobal<LocalizationManager>.Instance.GetText("goal_txt_tutorial");
	}

	public void OnStartButtonClick()
	{
		// The Started flag decides between resuming and a fresh start; only a fresh start turns
		// the HUD on.
		if (GamePlaySceneController.Instance.Started)
		{
			GamePlaySceneController.Instance.StartPanel = false;
			GamePlaySceneController.Instance.ContinueLevel();
		}
		else
		{
			GamePlaySceneController.Instance.StartPanel = false;
			GamePlaySceneController.Instance.HUD = true;
			GamePlaySceneController.Instance.StartLevel();
		}
	}
}
