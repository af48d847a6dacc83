/*
 * Runs one car level from start to end: it keeps time frozen while the player taps through the
 * start screens, then reads the shared GameStatistics each frame to show end or completion
 * screens, pay out coins and save progress to PlayerPrefs. When a run ends, Update starts
 * DelayFunction, which after a wait either loads MainMenu or, on level 0, calls AskToSpendCoins to
 * offer a paid refuel or repair. Ads are cached in Start and shown when a run ends, and coin
 * purchases report back through CallbackFromPurchases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;

public class GameManager : MonoBehaviour {
	GameStatistics stats;
	public GUITexture gameEndScreen;
	public GUITexture gameEndScreenSecond;
	public GUITexture gameStartScreen;
	public GUITexture gameStartSecondScreen;
	public GUITexture gameStartThirdScreen;
	public GUITexture gameStartFourthScreen;
	public Texture[] endScreens;
	public int level;
	public GameObject levelIndicator;
	public GameObject player;
	public GUITexture askForRefuel;
	public GUITexture askForRepair;
	public GUITexture yes;
	public GUITexture no;
	public GUITexture clockSymbol;
	public Texture missionCompleteTextures;
	public GameObject blockadeSpawner;
	public Texture alternate;
	public Sprite[] alternateCar;
	/// <summary>
	/// Part of stats.score already turned into coins, so the payout that repeats while a touch is
	/// held adds only the new difference.
	/// </summary>
	int scorePaidInCoins;
	// Use this for initialization
	void Start () {
		// Time stays frozen until the start screens are tapped through; level 0 unfreezes at once
		// below.
		Time.timeScale = 0;
		stats = GameStatistics.GetInstance("GameManager");
		if(player == null) {
			player = GameObject.FindGameObjectWithTag("Player");
		}
		stats.level = level;
		//Scale up the game start/end screen textures to the screen size
		gameEndScreen.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		if(gameEndScreenSecond != null)
			gameEndScreenSecond.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		// Prompt sizes are fractions of the screen; on 1280x720 the refuel box is 800x150 and each
		// button 160x37.5.
		askForRefuel.pixelInset = new Rect(0,0,Screen.width/1.6f,Screen.height/4.8f);
		askForRepair.pixelInset = new Rect(0,0,Screen.width/1.6f,Screen.height/4.8f);
		yes.pixelInset = new Rect(0,0,Screen.width/8f,Screen.height/19.2f);
		no.pixelInset = new Rect(0,0,Screen.width/8f,Screen.height/19.2f);
		if(clockSymbol != null)
			clockSymbol.pixelInset = new Rect(0,0,Screen.width/26.6667f,Screen.width/26.6667f);
		if(gameStartScreen != null)
			gameStartScreen.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		if(gameStartSecondScreen != null)
			gameStartSecondScreen.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		if(gameStartThirdScreen != null)
			gameStartThirdScreen.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		if(gameStartFourthScreen != null)
			gameStartFourthScreen.pixelInset = new Rect(0,0,Screen.width,Screen.height);
		if(stats.level == 0) {
			Time.timeScale = 1;
		}
		Chartboost.cacheInterstitial(CBLocation.Default);	
		AdMobAndroid.createBanner(AdMobAndroidAd.smartBanner, AdMobAdPlacement.TopCenter);
		AdMobAndroid.requestInterstital("ADMOB_INTERSTITIAL_UNIT_ID");
		// Registered after the caching call above, so the fallback handler below shows the
		// interstitial requested on the line before.
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
	}
	/// <summary>
	/// When the Chartboost interstitial fails to load, the AdMob interstitial requested in Start is
	/// shown instead.
	/// </summary>
	private void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
		AdMobAndroid.displayInterstital();
	}

	
	// Update is called once per frame
	void Update () {
		// On level 6, once less than half the time remains, normal traffic spawning stops and the
		// blockade spawner takes over; this check runs every frame.
		if(stats.level == 6 && player.GetComponent<PlayerCarScript>().remainingTime <player.GetComponent<PlayerCarScript>().totalTime/2) {
			gameObject.GetComponent<TrafficSpawner>().enabled = false;
			blockadeSpawner.GetComponent<TrafficSpawner>().enabled = true;
		}
		// The checks below advance at most one start screen per tap, because each screen is tested
		// before the check that would activate it in the same frame: fourth before third, second
		// before first.
		if(Time.timeScale == 0 && stats.gameState == 0 && Input.touchCount > 0) {
			if(stats.level == 6 && Input.GetTouch(0).phase == TouchPhase.Ended && gameStartThirdScreen.gameObject.activeSelf == false && gameStartFourthScreen.gameObject.activeSelf == true) {
				gameStartFourthScreen.gameObject.SetActive(false);
				player.gameObject.SetActive(true);
				Time.timeScale = 1;
			}
			if(stats.level == 6 && Input.GetTouch(0).phase == TouchPhase.Ended && gameStartThirdScreen.gameObject.activeSelf == true && gameStartFourthScreen.gameObject.activeSelf == false) {
				gameStartThirdScreen.gameObject.SetActive(false);
				gameStartFourthScreen.gameObject.SetActive(true);
			}
			if(Input.GetTouch(0).phase == TouchPhase.Ended && gameStartSecondScreen.gameObject.activeSelf == true && gameStartScreen.gameObject.activeSelf == false) {
				if(stats.level != 6) {
					gameStartSecondScreen.gameObject.SetActive(false);
					player.gameObject.SetActive(true);
					Time.timeScale = 1;
				} else {
					// A tap on the lower half of the second screen swaps in the alternate car, so
					// alternateCar needs at least five sprites.
					if(Input.GetTouch(0).position.y < Screen.height/2) {
						gameStartThirdScreen.texture = alternate;
						player.GetComponent<SpriteRenderer>().sprite = alternateCar[0];
						player.GetComponent<PlayerCarScript>().carStates[0] = alternateCar[0];
						player.GetComponent<PlayerCarScript>().carStates[1] = alternateCar[1];
						player.GetComponent<PlayerCarScript>().carStates[2] = alternateCar[2];
						player.GetComponent<PlayerCarScript>().carStates[3] = alternateCar[3];
						player.GetComponent<PlayerCarScript>().carStates[4] = alternateCar[4];
						
					}
					gameStartSecondScreen.gameObject.SetActive(false);
					gameStartThirdScreen.gameObject.SetActive(true);		
				}
			}
			if(Input.GetTouch(0).phase == TouchPhase.Ended && gameStartScreen.gameObject.activeSelf == true) {
				gameStartScreen.gameObject.SetActive(false);
				gameStartSecondScreen.gameObject.SetActive(true);
			}
		}
		
		if(stats.gameState == 2) { //Game ended
			if(stats.level != 0)
				PlayerPrefs.SetInt("toMain",1);
			// On level 0 this fires once, because the block below activates the end screen in the
			// same frame.
			if(stats.level == 0 && gameEndScreen.gameObject.activeSelf == false) {
				Chartboost.showInterstitial(CBLocation.Default);
				PlayerPrefs.Save();
			}
			// The end screen, its texture chosen by endType, is shown once, guarded by activeSelf,
			// and DelayFunction decides what follows after 3 seconds.
			if(stats.endType == 0 && gameEndScreen.gameObject.activeSelf == false) {
				gameEndScreen.texture = endScreens[0];
				gameEndScreen.gameObject.SetActive(true);
				StartCoroutine(DelayFunction(3));
			} else if (stats.endType == 1 && gameEndScreen.gameObject.activeSelf == false) {
				gameEndScreen.texture = endScreens[1];
				gameEndScreen.gameObject.SetActive(true);
				StartCoroutine(DelayFunction(3));
			} else if (stats.endType == 2 && gameEndScreen.gameObject.activeSelf == false) {
				Debug.Log("sdfsdf");
				gameEndScreen.texture = endScreens[2];
				gameEndScreen.gameObject.SetActive(true);
				StartCoroutine(DelayFunction(3));
			}
			if(Input.touchCount > 0) {
				// Only a higher score replaces the saved best.
				if(PlayerPrefs.GetInt("score") < stats.score) {
					PlayerPrefs.SetInt("score",Mathf.RoundToInt(stats.score));
				}
				// With score 1260 and nothing paid yet, (1260 - 0) / 100 = 12.6 rounds to 13
				// coins; scorePaidInCoins then becomes 1260, so later frames add 0.
				PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins") +Mathf.RoundToInt((stats.score - scorePaidInCoins)/100f));
				scorePaidInCoins = stats.score;
				PlayerPrefs.Save();
				gameServicesManager.getInstance().postScoreToLeaderboard("LEADERBOARD_ID",PlayerPrefs.GetInt("score"));
				// Yes only acts on a released touch while the prompt buttons are visible.
				if(yes.HitTest(Input.GetTouch(0).position) && Input.GetTouch(0).phase == TouchPhase.Ended && yes.gameObject.activeSelf == true) {
					if(stats.endType == 0) {
						if(PlayerPrefs.GetInt("coins") >= 50) {
							// A refuel costs 50 coins; the refilled fuel scales with screen width,
							// about 472.5 on a 1080-wide screen.
							player.GetComponent<PlayerCarScript>().fuelCount = Screen.width/2.28571f;
							gameEndScreen.gameObject.SetActive(false);
							stats.gameState = 0;
							player.GetComponent<PlayerCarScript>().playedFuelOnce = false;
							PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins")-50);
							PlayerPrefs.Save();
						} else {
							// Without 50 coins, the purchase is started instead, and the prompt is
							// not retried here.
							IAP.purchaseConsumableProduct("100coins", delegate(bool didSucceed, string error){
								CallbackFromPurchases(didSucceed, error, "100coins");
							});
						}
					} else if(stats.endType == 1) {
						if(PlayerPrefs.GetInt("coins") >= 50) {
							player.GetComponent<PlayerCarScript>().damage = 0;
							player.GetComponent<PlayerCarScript>().Repair();
							gameEndScreen.gameObject.SetActive(false);
							stats.gameState = 0;
							player.GetComponent<PlayerCarScript>().playedCrashOnce = false;
							PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins") - 50);
							PlayerPrefs.Save();
						} else {
							IAP.purchaseConsumableProduct("100coins", delegate(bool didSucceed, string error){
								CallbackFromPurchases(didSucceed, error, "100coins");
							});
						}
					} 
					// The prompt is hidden whichever branch ran above, including the purchase
					// branch.
					askForRepair.gameObject.SetActive(false);
					askForRefuel.gameObject.SetActive(false);
					yes.gameObject.SetActive(false);
					no.gameObject.SetActive(false);
				} else if(no.HitTest(Input.GetTouch(0).position)) {
					if(Input.GetTouch(0).phase == TouchPhase.Ended && no.gameObject.activeSelf == true) {
						GameStatistics.DestroyInstance();
						Application.LoadLevel("MainMenu");
					}
				} 
			}
		//Game was completed	
		} else if(stats.gameState == 3) {
			if(stats.level != 0)
				PlayerPrefs.SetInt("toMain",1);
			PlayerPrefs.Save();
			if(stats.level == 6) {
				gameServicesManager.getInstance().unlockAchievement("ACHIEVEMENT_ID");
				// Level 6 has two completion screens, and this shows the first only if neither is
				// visible yet.
				if(gameEndScreen.gameObject.activeSelf == false && gameEndScreenSecond.gameObject.activeSelf == false) {
					gameEndScreen.texture = missionCompleteTextures;
					gameEndScreen.gameObject.SetActive(true);
				}
			} else if(gameEndScreen.gameObject.activeSelf == false) {
				gameEndScreen.texture = missionCompleteTextures;
				gameEndScreen.gameObject.SetActive(true);
			}
			// Keeps the highest level completed.
			if(PlayerPrefs.GetInt("completedLevels") < stats.level) {
				PlayerPrefs.SetInt("completedLevels",stats.level);
			}
			// Other levels go to the menu 3 seconds after completion, while level 6 waits for a
			// tap that switches to the second screen, shows an interstitial and then waits 5
			// seconds.
			if(stats.level != 6) {
				stats.endType = 3;
				StartCoroutine(DelayFunction(3));
			} else if(Input.touchCount > 0 && gameEndScreen.gameObject.activeSelf == true){
				if(Input.GetTouch(0).phase == TouchPhase.Ended) {
					gameEndScreen.gameObject.SetActive(false);
					gameEndScreenSecond.gameObject.SetActive(true);
					stats.endType = 3;
					Chartboost.showInterstitial(CBLocation.Default);
					StartCoroutine(DelayFunction(5));
				}
			}
		}
		// One-shot flag: the text is set on the template before Instantiate so the copy, placed 8
		// units above this object, carries it; the counter then moves on.
		if(stats.indicateLevel) {
			levelIndicator.transform.GetChild(0).GetComponent<TextMesh>().text = "level "+stats.arcadeLevelCount;
			Instantiate(levelIndicator, new Vector3(levelIndicator.transform.position.x,transform.position.y+8,levelIndicator.transform.position.z),levelIndicator.transform.rotation);
			stats.arcadeLevelCount += 1;
			stats.indicateLevel = false;
		}
	}
	/// <summary>
	/// After the wait, endType is read again, so the choice uses its value at that moment; only
	/// level 0 runs out of fuel or damaged to a coin offer, and every other case returns to
	/// MainMenu.
	/// </summary>
	IEnumerator DelayFunction(int seconds) {
		yield return new WaitForSeconds(seconds);
		if(stats.endType == 0) {
			if(level == 1 || level == 2 || level == 3 || level == 5 || level == 4 || level == 6) {
				// The statistics singleton outlives scene loads, so it is dropped first; the next
				// scene then starts with fresh values.
				GameStatistics.DestroyInstance();
				Application.LoadLevel("MainMenu");
			} else if(level == 0) {
				AskToSpendCoins(0);
			}
		} else if (stats.endType == 1) {
			
			if(stats.level == 3 || stats.level == 5 || stats.level == 6 || level == 4) {
				GameStatistics.DestroyInstance();
				Application.LoadLevel("MainMenu");
			} else if(stats.level == 0) {
				AskToSpendCoins(1);
			}
		} else if(stats.endType == 2) {
			GameStatistics.DestroyInstance();
			Application.LoadLevel("MainMenu");
		} else {
			GameStatistics.DestroyInstance();
			Application.LoadLevel("MainMenu");
		}
	}
	
	/// <summary>
	/// Type 0 shows the refuel prompt and type 1 the repair prompt, both with yes and no; any other
	/// value shows nothing.
	/// </summary>
	public void AskToSpendCoins(int type) {
		switch(type) {
			case 0:
				askForRefuel.gameObject.SetActive(true);
				yes.gameObject.SetActive(true);
				no.gameObject.SetActive(true);
			break;
			
			case 1:
				askForRepair.gameObject.SetActive(true);
				yes.gameObject.SetActive(true);
				no.gameObject.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Only a successful "100coins" purchase adds 100 coins; the prefs are saved either way.
	/// </summary>
	public void CallbackFromPurchases(bool result, string error, string purchaseId) {
		
		if(result && purchaseId == "100coins") {
			PlayerPrefs.SetInt("coins",PlayerPrefs.GetInt("coins")+100);
		}
		PlayerPrefs.Save();
		
	}
}
