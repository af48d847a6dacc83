/*
 * Drives the in-game pause overlay from taps on the first touch. Pausing sets Time.timeScale to 0
 * and marks GameStatistics.gameState as 1; resuming restores both. Menu and exit open a yes/no
 * confirmation, with menuId recording which was chosen. Confirming releases the GameStatistics
 * instance and then loads the main menu or quits, while "no" returns to the pause panel.
 */
using UnityEngine;

public class PauseMenuScript : MonoBehaviour
{
	/// <summary>
	/// Fetched in Start; pause and resume write its gameState, so Start must run before any tap is
	/// handled.
	/// </summary>
	private GameStatistics stats;

	public GUITexture pauseButton;

	public GUITexture resumeButton;

	public GUITexture pauseText;

	public GUITexture exitButton;

	public GUITexture menuButton;

	public GUITexture areYouSureExit;

	public GUITexture yes;

	public GUITexture no;

	public GUITexture backgroundOverlay;

	/// <summary>
	/// 0 with no confirmation open, 1 when confirming a return to the menu, 2 when confirming
	/// quitting.
	/// </summary>
	public int menuId;
	
	private void Start()
	{
		stats = GameStatistics.GetInstance("PauseMenuScript");
		// Pause and resume buttons use Screen.width for both sides so they stay square.
		pauseButton.pixelInset = new Rect(0f, 0f, Screen.width / 5f, Screen.width / 5f);
		resumeButton.pixelInset = new Rect(0f, 0f, Screen.width / 5f, Screen.width / 5f);
		pauseText.pixelInset = new Rect(0f, 0f, Screen.width / 1.5238f, Screen.height / 8.2051f);
		exitButton.pixelInset = new Rect(0f, 0f, Screen.width / 3.4782f, Screen.height / 9.6f);
		menuButton.pixelInset = new Rect(0f, 0f, Screen.width / 2.591f, Screen.height / 10.667f);
		areYouSureExit.pixelInset = new Rect(0f, 0f, Screen.width / 1.6f, Screen.height / 4.8f);
		yes.pixelInset = new Rect(0f, 0f, Screen.width / 5f, Screen.height / 12f);
		no.pixelInset = new Rect(0f, 0f, Screen.width / 5f, Screen.height / 12f);
		backgroundOverlay.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
	}

	private void Update()
	{
		if(Input.touchCount > 0){
			// Update runs every frame even at timeScale 0, which is why taps still work while
			// paused.
			if (this.pauseButton.HitTest(Input.GetTouch(0).position) && this.pauseButton.gameObject.activeSelf){
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{	
					Time.timeScale = 0f;
					this.pauseButton.gameObject.SetActive(false);
					this.resumeButton.gameObject.SetActive(true);
					this.pauseText.gameObject.SetActive(true);
					this.exitButton.gameObject.SetActive(true);
					this.menuButton.gameObject.SetActive(true);
					this.backgroundOverlay.gameObject.SetActive(true);
					stats.gameState = 1;
				}
				
			}

			if(this.resumeButton.HitTest(Input.GetTouch(0).position) && this.resumeButton.gameObject.activeSelf){
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					this.pauseButton.gameObject.SetActive(true);
					this.resumeButton.gameObject.SetActive(false);
					this.pauseText.gameObject.SetActive(false);
					this.exitButton.gameObject.SetActive(false);
					this.menuButton.gameObject.SetActive(false);
					this.backgroundOverlay.gameObject.SetActive(false);
					Debug.Log("start");
					// Time is restored before gameState is reset, so the game is running again
					// when gameState reads 0.
					Time.timeScale = 1f;
					stats.gameState = 0;
				}
			}

			if (this.menuButton.HitTest(Input.GetTouch(0).position) && this.menuButton.gameObject.activeSelf)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					this.areYouSureExit.gameObject.SetActive(true);
					this.resumeButton.gameObject.SetActive(false);
					this.exitButton.gameObject.SetActive(false);
					this.menuButton.gameObject.SetActive(false);
					this.yes.gameObject.SetActive(true);
					this.no.gameObject.SetActive(true);
					// Menu and exit show the same dialog and differ only in this value, which the
					// "yes" handler reads.
					this.menuId = 1;
				}
			}
			if (this.exitButton.HitTest(Input.GetTouch(0).position) && this.exitButton.gameObject.activeSelf)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					this.areYouSureExit.gameObject.SetActive(true);
					this.resumeButton.gameObject.SetActive(false);
					this.exitButton.gameObject.SetActive(false);
					this.menuButton.gameObject.SetActive(false);
					this.yes.gameObject.SetActive(true);
					this.no.gameObject.SetActive(true);
					this.menuId = 2;
				}
			}
			if (this.yes.HitTest(Input.GetTouch(0).position) && this.yes.gameObject.activeSelf)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					// With menuId 0 nothing happens here; "yes" is only active after menu or exit
					// set it to 1 or 2.
					if (this.menuId == 1)
					{
						GameStatistics.DestroyInstance();
						// timeScale is not reset by loading a scene, so it must be set back to 1
						// here or the main menu would stay frozen.
						Time.timeScale = 1f;
						Application.LoadLevel("MainMenu");
					}
					else if (this.menuId == 2)
					{
						GameStatistics.DestroyInstance();
						Application.Quit();
					}
				}
			}
			if (this.no.HitTest(Input.GetTouch(0).position) && this.no.gameObject.activeSelf)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					// Restores the pause panel as it was before the dialog; timeScale stays 0 and
					// the game remains paused.
					this.areYouSureExit.gameObject.SetActive(false);
					this.exitButton.gameObject.SetActive(true);
					this.menuButton.gameObject.SetActive(true);
					this.yes.gameObject.SetActive(false);
					this.no.gameObject.SetActive(false);
					this.resumeButton.gameObject.SetActive(true);
					this.menuId = 0;
				}
			}
		}
	}
}
