/*
 * Runs the title screen: it sizes every GUITexture to the screen, reacts to taps on the first
 * touch, switches between the main panel and its sub-panels (level select, how-to, about,
 * purchases, settings), and starts scenes or in-app purchases. Scene state is kept in PlayerPrefs
 * ("coins", "completedLevels", "accelerometer", "toMain", "showAds"), which other scenes and the
 * purchase callback read and write. Awake sets up billing and ads. Start lays out the UI and
 * subscribes the Chartboost failure handler. Update checks the buttons in a fixed order each
 * frame, and BackButtonPressed is the single way back to the main panel.
 */
using UnityEngine;
using ChartboostSDK;
using Prime31;

public class MainMenuScript : MonoBehaviour {
	
	public GUITexture mainMenuBackground;
	public GameObject mainMenu;
	public GameObject levelsMenu;
	public GameObject aboutUsMenu;
	public GameObject accelerometerMenu;
	public GameObject purchaseMenu;
	public GameObject howToMenu;
	public GUITexture raceButton;
	public GUITexture storyButton;
	public GUITexture highScoreButton;
	public GUITexture howToButton;
	public GUITexture exitButton;
	public GUITexture pepperButton;
	public GUITexture settingsButton;
	public GUITexture inappButton;
	public GUIText coinCount;
	/// <summary>
	/// Level buttons in play order: button k is enabled once "completedLevels" is at least k and
	/// loads scene index k+2.
	/// </summary>
	public GUITexture [] levelSelectionButtons;
	/// <summary>
	/// Indexed like levelSelectionButtons; green[i] is the texture for an unlocked button i.
	/// </summary>
	public Texture [] red;
	public Texture [] green;
	public GUITexture instructions;
	public GUITexture accelerometer;
	public GUITexture accelActiveIndication;
	public Texture [] accelerometerTextures;
	public GUITexture aboutUs;
	public GUITexture backButton;
	/// <summary>
	/// 0 while the main panel is shown, 1 while the level-select panel is shown; Update only tests
	/// level buttons when it is 1.
	/// </summary>
	private int menuId = 0;
	public GUITexture inappPurchaseScreen;
	public GUITexture purchase100coins;
	public GUITexture purchase250coins;
	public GUITexture purchase450coins;
	public GUITexture purchase1000coins;
	public GUITexture removeAds;
	public GUITexture unlockStory;
	public GUITexture googlePlus;
	public GUITexture achievements;

	

	/// <summary>
	/// Runs before Start, so billing and the AdMob interstitial request are issued before the
	/// Chartboost failure handler is subscribed in Start.
	/// </summary>
	void Awake (){
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
		
		Chartboost.showInterstitial( CBLocation.Default );

		AdMobAndroid.init("YOUR_ADMOB_BANNER_UNIT_ID");
		AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");

	}


	void Start () {

		// These Android product ids must match the ids passed to the purchase calls in Update and
		// the cases in CallbackFromPurchases.
		var productIdentifiers = new string[]
		{
			"100coins",
			"250coins",
			"450coins",
			"1000coins",
			"ads",
			"story"
		};
		 
		var iosProductIdentifiers = new string[]
		{
		 	string.Empty
		};
		 
		// The product list is only logged; nothing here waits for it before purchases are allowed.
		IAP.requestProductData( iosProductIdentifiers, productIdentifiers, ( productList ) =>
		{
		 	Debug.Log( "Product list received" );
		 	Utils.logObject( productList );
		});

		

		// Sizes are fractions of the screen, so the layout scales with resolution; square buttons
		// use Screen.width for both sides so they stay square on any aspect ratio.
		mainMenuBackground.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		raceButton.pixelInset = new Rect (0,0,Screen.width/2.5702f,Screen.height/8.2758f);
		storyButton.pixelInset = new Rect (0,0,Screen.width/2.1122f,Screen.height/8.2758f);
		highScoreButton.pixelInset = new Rect (0,0,Screen.width/7.111f,Screen.width/7.111f);
		howToButton.pixelInset = new Rect (0,0,Screen.width/1.8823f,Screen.height/8.2758f);
		exitButton.pixelInset = new Rect (0,0,Screen.width/3.004f,Screen.height/8.2758f);
		pepperButton.pixelInset = new Rect (0,0,Screen.width/5.3333f,Screen.width/5.3333f);
		settingsButton.pixelInset = new Rect (0,0,Screen.width/5.3333f,Screen.width/5.3333f);
		inappButton.pixelInset = new Rect (0,0,Screen.width/5.3333f,Screen.width/5.3333f);
		// Font follows screen width, e.g. a 720-pixel-wide screen gives 720/16 = 45.
		coinCount.fontSize = Mathf.RoundToInt(Screen.width/16f);
		// The coin label is set only here, from the stored total, defaulting to 0.
		coinCount.text = "Coins : "+PlayerPrefs.GetInt("coins",0);
		purchase100coins.pixelInset = new Rect (0,0,Screen.width/5.7142f,Screen.height/9.6f);
		purchase250coins.pixelInset = new Rect (0,0,Screen.width/5.7142f,Screen.height/9.6f);
		purchase450coins.pixelInset = new Rect (0,0,Screen.width/5.7142f,Screen.height/9.6f);
		purchase1000coins.pixelInset = new Rect (0,0,Screen.width/5.7142f,Screen.height/9.6f);
		removeAds.pixelInset = new Rect (0,0,Screen.width/1.7778f,Screen.height/17.1428f);
		unlockStory.pixelInset = new Rect (0,0,Screen.width/1.5372f,Screen.height/17.1428f);
		googlePlus.pixelInset = new Rect (0,0,Screen.width/7.111f,Screen.width/7.111f);
		achievements.pixelInset = new Rect (0,0,Screen.width/7.111f,Screen.width/7.111f);

		
		foreach(GUITexture g in levelSelectionButtons){
			g.pixelInset = new Rect (0,0,Screen.width/5.3333f,Screen.width/5.3333f);
		}
		
		aboutUs.pixelInset = new Rect (0,0,Screen.width/1.1851f,Screen.height/1.0909f);
		accelerometer.pixelInset = new Rect (0,0,Screen.width/1.5094f,Screen.height/9.5522f);
		// For example, a 720-pixel-wide screen gives a 72 by 72 indicator.
		accelActiveIndication.pixelInset = new Rect (0,0,Screen.width/10f,Screen.width/10f);
		backButton.pixelInset = new Rect (0,0,Screen.width/5.3333f,Screen.width/5.3333f);
		inappPurchaseScreen.pixelInset = new Rect (0,0,Screen.width/1.4545f,Screen.width/1.4545f);

		instructions.pixelInset = new Rect (0,0,Screen.width,Screen.height);

		
		// Marks buttons 1..N green for N completed levels, stopping at the array end; e.g.
		// completedLevels 3 gives i = 0,1,2 and greens buttons 1, 2 and 3, while button 0 keeps
		// its texture since the first level is always open.
		for(int i = 0; i <= PlayerPrefs.GetInt("completedLevels",0) - 1 && i + 1 < levelSelectionButtons.Length; i++){
			levelSelectionButtons[i+1].texture = green[i+1];
		}

		// Another scene sets "toMain" to 1 to return straight to level select; it is cleared and
		// saved at once so the next start shows the main panel.
		if(PlayerPrefs.GetInt("toMain",0) == 1){
			mainMenu.SetActive(false);
			levelsMenu.SetActive(true);
			backButton.gameObject.SetActive(true);
			menuId = 1;
			PlayerPrefs.SetInt("toMain",0);
			PlayerPrefs.Save();
		}

		// When the Chartboost interstitial cannot load, the AdMob interstitial requested in Awake
		// is shown instead.
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;

		AdMobAndroid.createBanner(AdMobAndroidAd.smartBanner,AdMobAdPlacement.TopCenter);

	}


	void didFailToLoadInterstitial( CBLocation location, CBImpressionError error ){
		Debug.Log( string.Format( "didFailToLoadInterstitial: {0} at location {1}", error, location ) );
		
		AdMobAndroid.displayInterstital();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Only the first touch is read, and buttons fire on TouchPhase.Ended, so a tap acts once
		// when the finger lifts.
		if( Input.touchCount > 0 ){


			// The about and instructions panels close on any lift, wherever it lands; the return
			// stops the other checks from seeing the same touch.
			if(aboutUs.transform.parent.gameObject.activeSelf){
				
				if(Input.GetTouch(0).phase == TouchPhase.Ended){
					BackButtonPressed();
					return;
				}
				
			}

			if(instructions.transform.parent.gameObject.activeSelf){
				
				if(Input.GetTouch(0).phase == TouchPhase.Ended){
					BackButtonPressed();
					return;
				}
				
			}

			
			// Checks run in sequence within one frame, so a panel switched on by an earlier block
			// is already active for later blocks testing the same touch.
			if(storyButton.transform.parent.gameObject.activeSelf){
				if(storyButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						mainMenu.SetActive(false);
						levelsMenu.SetActive(true);
						backButton.gameObject.SetActive(true);
						menuId = 1;
						
					}
				}
			}
			
			if(raceButton.transform.parent.gameObject.activeSelf){
				if(raceButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						Application.LoadLevel("Arcade_level");
						
					}
				}
			}
			
			if(highScoreButton.transform.parent.gameObject.activeSelf){
				if(highScoreButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						// If the user is not signed in, the tap only starts authentication and a
						// further tap is needed to open the leaderboard.
						if(gameServicesManager.getInstance().isUserLoggedIn()){
							
							gameServicesManager.getInstance().showLeaderBoardUI();

						}else{
	
							gameServicesManager.getInstance().authenticateUser();
						}
					}
				}
			}
			
			if(achievements.transform.parent.gameObject.activeSelf){
				if(achievements.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						if(gameServicesManager.getInstance().isUserLoggedIn()){
							
							gameServicesManager.getInstance().showAchievementsUI();
							
						}else{
							
							gameServicesManager.getInstance().authenticateUser();
						}
					}
				}
			}
			
			if(howToButton.transform.parent.gameObject.activeSelf){
				if(howToButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						mainMenu.SetActive(false);
						howToMenu.SetActive(true);
						
					}
				}
			}
			
			if(pepperButton.transform.parent.gameObject.activeSelf){
				if(pepperButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						mainMenu.SetActive(false);
						aboutUsMenu.SetActive(true);
						
					}
				}
			}
			
			if(inappButton.transform.parent.gameObject.activeSelf){
				if(inappButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						mainMenu.SetActive(false);
						purchaseMenu.SetActive(true);
						backButton.gameObject.SetActive(true);
						
					}
				}
			}
			
			if(settingsButton.transform.parent.gameObject.activeSelf){
				if(settingsButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						// The indicator is synced from the stored setting before the panel opens;
						// a missing key counts as 1 (on), texture 0 means on, texture 1 means off.
						if(PlayerPrefs.GetInt("accelerometer",1) == 1){
							accelActiveIndication.texture = accelerometerTextures[0];
						}else if(PlayerPrefs.GetInt("accelerometer",1) ==0){
							accelActiveIndication.texture = accelerometerTextures[1];
						}
						
						mainMenu.SetActive(false);
						accelerometerMenu.SetActive(true);
						backButton.gameObject.SetActive(true);
						
					}
				}
			}
			
			if(googlePlus.transform.parent.gameObject.activeSelf){
				
				if(googlePlus.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						if(!gameServicesManager.getInstance().isUserLoggedIn()){
							gameServicesManager.getInstance().authenticateUser();
						}
					}
				}

			}
			
			// Returning here prevents the level and purchase checks below from acting on the tap
			// that closed the panel.
			if(backButton.gameObject.activeSelf){
				if(backButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						BackButtonPressed();
						return;
						
					}
				}
			}
			
			if(exitButton.transform.parent.gameObject.activeSelf){
				if(exitButton.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						Application.Quit(); //EXIT BUTTON
						
					}
				}
			}

		
			// Toggles the stored setting between 1 and 0 and saves at once, so the choice persists
			// without leaving the panel.
			if(accelerometer.transform.parent.gameObject.activeSelf){
				if(accelerometer.HitTest(Input.GetTouch(0).position)){
					if(Input.GetTouch(0).phase == TouchPhase.Ended){
						
						if(PlayerPrefs.GetInt("accelerometer",1) == 1){
							accelActiveIndication.texture = accelerometerTextures[1];
							PlayerPrefs.SetInt("accelerometer",0);
							PlayerPrefs.Save();
						}else if(PlayerPrefs.GetInt("accelerometer",1) ==0){
							accelActiveIndication.texture = accelerometerTextures[0];
							PlayerPrefs.SetInt("accelerometer",1);
							PlayerPrefs.Save();
						}
						
					}
				}
			}
			
			
			// Button 0 and button 1 are exclusive through else-if; the rest are tested
			// independently, each gated on "completedLevels" with a default of 0.
			if(menuId == 1){
				
				if(Input.GetTouch(0).phase == TouchPhase.Ended){
					
					if(levelSelectionButtons[0].HitTest(Input.GetTouch(0).position)){
						// With the default of 0 this test always passes, so the first level is
						// never locked.
						if(PlayerPrefs.GetInt("completedLevels",0) >= 0){
							Application.LoadLevel(2);
						}
					}else if(levelSelectionButtons[1].HitTest(Input.GetTouch(0).position)){
						if(PlayerPrefs.GetInt("completedLevels",0) >= 1){
							
							Application.LoadLevel(3);
							
						}
					}
					
					if(levelSelectionButtons[2].HitTest(Input.GetTouch(0).position)){
						if(PlayerPrefs.GetInt("completedLevels",0) >= 2){
							
							Application.LoadLevel(4);
							
						}
					}
					
					if(levelSelectionButtons[3].HitTest(Input.GetTouch(0).position)){
						if(PlayerPrefs.GetInt("completedLevels",0) >= 3){
							
							Application.LoadLevel(5);
							
						}
					}
					
					if(levelSelectionButtons[4].HitTest(Input.GetTouch(0).position)){
						if(PlayerPrefs.GetInt("completedLevels",0) >= 4){
							
							Application.LoadLevel(6);
							
						}
					}
					
					if(levelSelectionButtons[5].HitTest(Input.GetTouch(0).position)){
						if(PlayerPrefs.GetInt("completedLevels",0) >= 5){
							
							Application.LoadLevel(7);
							
						}
					}
					
				}

				
				
			}
			
			// Each purchase button passes its product id through a callback to
			// CallbackFromPurchases, which grants the item only on success.
			if(purchaseMenu.activeSelf){

				if(purchase100coins.gameObject.activeSelf){
					if(purchase100coins.HitTest(Input.GetTouch(0).position)){
						if(Input.GetTouch(0).phase == TouchPhase.Ended){
							IAP.purchaseConsumableProduct( "100coins", ( didSucceed, error ) =>
							                              {
								CallbackFromPurchases(didSucceed, error, "100coins");
							});
						}
					}
				}
				
				if(purchase250coins.gameObject.activeSelf){
					if(purchase250coins.HitTest(Input.GetTouch(0).position)){
						if(Input.GetTouch(0).phase == TouchPhase.Ended){
							IAP.purchaseConsumableProduct( "250coins", ( didSucceed, error ) =>
							                              {
								CallbackFromPurchases(didSucceed, error, "250coins");
							});
						}
					}
				}
				
				if(purchase450coins.gameObject.activeSelf){
					if(purchase450coins.HitTest(Input.GetTouch(0).position)){
						if(Input.GetTouch(0).phase == TouchPhase.Ended){
							IAP.purchaseConsumableProduct( "450coins", ( didSucceed, error ) =>
							                              {
								CallbackFromPurchases(didSucceed, error, "450coins");
							});
						}
					}
				}
				
				if(purchase1000coins.gameObject.activeSelf){
					if(purchase1000coins.HitTest(Input.GetTouch(0).position)){
						if(Input.GetTouch(0).phase == TouchPhase.Ended){
							IAP.purchaseConsumableProduct( "1000coins", ( didSucceed, error ) =>
							                              {
								CallbackFromPurchases(didSucceed, error, "1000coins");
							});
						}
					}
				}
				
				if(removeAds.gameObject.activeSelf){
					if(removeAds.HitTest(Input.GetTouch(0).position)){
						if(Input.GetTouch(0).phase == TouchPhase.Ended){
							Debug.Log("Ads Inapp button Pressed");
							// "ads" and "story" are bought as non-consumable, while the coin packs
							// are consumable and can be bought repeatedly.
							IAP.purchaseNonconsumableProduct( "ads", ( didSucceed, error ) =>
							                                 {
								CallbackFromPurchases(didSucceed, error, "ads");
							});
						}
					}
				}
				
				if(unlockStory.gameObject.activeSelf){
					if(unlockStory.HitTest(Input.GetTouch(0).position)){
						if(Input.GetTouch(0).phase == TouchPhase.Ended){
							Debug.Log("story Inapp button Pressed");
							IAP.purchaseNonconsumableProduct( "story", ( didSucceed, error ) =>
							                                 {
								CallbackFromPurchases(didSucceed, error, "story");
							});
						}
					}
				}

			}
		}
	}
	
	/// <summary>
	/// Grants a purchase by product id: coin packs add to the stored total, "ads" sets "showAds" to
	/// 1, and "story" sets "completedLevels" to 5. A failed result changes nothing, and an
	/// unrecognized id on success only triggers a save.
	/// </summary>
	public void CallbackFromPurchases(bool result, string error, string purchaseId){

		if(result == true){
			switch(purchaseId){
			case "100coins":
				// Adds to the current total; e.g. 40 stored coins plus a 100 pack becomes 140.
				PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins",0) + 100);
				break;
			case "250coins":
				PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins",0) + 250);
				break;
			case "450coins":
				PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins",0) + 450);
				break;
			case "1000coins":
				PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins",0) + 1000);
				break;
			case "ads":
				PlayerPrefs.SetInt("showAds",1);
				break;
			case "story":
				// Sets rather than adds, so a player who had completed more than 5 levels would be
				// lowered to 5.
				PlayerPrefs.SetInt("completedLevels",5);
				break;
			}
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Resets every sub-panel and the back button together and sets menuId to 0, so the main-panel
	/// checks in Update apply again on the next frame.
	/// </summary>
	public void BackButtonPressed(){
		
		mainMenu.SetActive(true);
		levelsMenu.SetActive(false);
		howToMenu.SetActive(false);
		aboutUsMenu.SetActive(false);
		purchaseMenu.SetActive(false);
		accelerometerMenu.SetActive(false);
		backButton.gameObject.SetActive(false);
		menuId = 0;

	}
	
}
