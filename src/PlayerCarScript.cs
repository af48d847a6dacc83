/*
 * Drives the player's car every frame. It moves the car forward by carSpeed, steers it between
 * lanes from tilt or on-screen buttons, and eases speed toward carSpeedMin or carSpeedMax
 * depending on touch input. Start sizes the GUI elements from the screen size and picks the
 * control scheme from a saved preference. While the shared GameStatistics gameState is 0, Update
 * also burns fuel, counts score, time or distance for the current stats.level, moves the chase
 * car, and writes gameState and endType to end the run. Collisions and triggers feed back through
 * the damage, fuel and multiplier helpers, which also redraw their bars.
 */
using UnityEngine;

public class PlayerCarScript : MonoBehaviour {

	public float carSpeed = 0.02f;
	/// <summary>
	/// Used as the Lerp fraction each frame, not as a fixed step: with carSpeed 0.05, carSpeedMax
	/// 0.2 and rate 0.02, one frame gives 0.053.
	/// </summary>
	public float carSpeedIncreaseDecreaseRate = 0.02f;

	public float carSpeedMin, carSpeedMax;

	public bool speedUpOnTouch, speedDownOnTouch;
	public GUITexture leftButton, rightButton, speedUpButton;
	/// <summary>
	/// Index 0 is shown at or below 75% of carSpeedMax, index 1 above it.
	/// </summary>
	public GUITexture[] speedUpOverlay;

	public bool accelerometerControls = true;

	/// <summary>
	/// Hit count: Traffic adds 1 and HitBlockade adds 2. Values 0 to 4 pick a carStates sprite;
	/// above 4 the car is stopped.
	/// </summary>
	public int damage;

	/// <summary>
	/// Target x the car eases toward. Tilt sets it to a lane value or 0; the buttons step it by
	/// small amounts.
	/// </summary>
	private float lanePosition;
	public float leftLaneValue = -1.1f, rightLaneValue = 1.1f;

	public GUITexture healthBarBackground, healthBarFill;

	/// <summary>
	/// Indexed by damage, so it needs at least five sprites, for damage 0 to 4.
	/// </summary>
	public Sprite[] carStates;

	public GUITexture fuelBarBackground, fuelRefill;

	/// <summary>
	/// Measured in pixels: it is also the width of the fuelRefill bar, full at Screen.width /
	/// 2.28571, about 560 on a 1280-pixel-wide screen.
	/// </summary>
	public float fuelCount;
	/// <summary>
	/// Pixels removed per second.
	/// </summary>
	public float fuelDecreaseRate;
	public bool useFuelSystem = true, useDamageSystem = true, useMultiplierSystem = true;

	public GUITexture scoreBackground;
	public GUIText scoreText;
	public GUITexture scoreBackgroundLevel6;
	public GUIText scoreTextLevel6;
	public float score;
	public float scoreIncreaseRate;
	/// <summary>
	/// Kept between 1 and 4 by MultiplierManager, and used both in the score formula and as an
	/// overlay texture index.
	/// </summary>
	public int scoreMultiplier = 1;
	public GUITexture scoreMultiplierWindow;
	public GUITexture scoreMultiplierOverlay;
	/// <summary>
	/// Needs four textures, one for each multiplier value.
	/// </summary>
	public Texture[] multiplierOverlayTextures;

	public float currentDistance;
	public float nextLevelDistance;

	private GameStatistics stats;

	public AudioClip repairSound;
	public AudioClip refuelSound;
	public AudioClip outOfFuelSound;
	public AudioClip crashSound;
	public AudioClip hitSound;

	/// <summary>
	/// Guards that keep the crash and out-of-fuel sounds from repeating.
	/// </summary>
	public bool playedCrashOnce;
	public bool playedFuelOnce;

	//TIMED
	public int totalTime;
	public int remainingTime;
	/// <summary>
	/// Level time at Start, the baseline for CountdownManager.
	/// </summary>
	private float startTime;

	//DISTANCE BASED
	public int distanceToBeCovered;

	//CHASE GAME
	public GUITexture policeChaseBackground;
	/// <summary>
	/// Its x position is the chase gap: on the paths that check it, the run ends at 0.2 or less,
	/// and level 2 ends when it reaches 0.806.
	/// </summary>
	public GUITexture policeCar;

	// Use this for initialization
	void Start () {
		stats = GameStatistics.GetInstance ("PlayerCarScript");
		// Buttons are square, sized from screen width on both axes; 1280 / 7.11 gives about 180
		// pixels.
		leftButton.pixelInset = new Rect (0, 0, Screen.width / 7.11f, Screen.width / 7.11f);
		rightButton.pixelInset = new Rect (0, 0, Screen.width / 7.11f, Screen.width / 7.11f);
		speedUpButton.pixelInset = new Rect (0, 0, Screen.width / 7.11f, Screen.width / 7.11f);
		speedUpOverlay [0].pixelInset = new Rect (0, 0, Screen.width / 7.11f, Screen.width / 7.11f);
		speedUpOverlay [1].pixelInset = new Rect (0, 0, Screen.width / 7.11f, Screen.width / 7.11f);

		healthBarBackground.pixelInset = new Rect (0, 0, Screen.width / 21.3333f, Screen.height / 6.6667f);
		// Height starts at zero; DamageController and Repair grow it with damage.
		healthBarFill.pixelInset = new Rect (0, 0, Screen.width / 37.64705f, 0);

		fuelBarBackground.pixelInset = new Rect (0, 0, Screen.width / 2.16216f, Screen.height / 30.9677f);
		fuelRefill.pixelInset = new Rect (0, 0, Screen.width / 2.28571f, Screen.height / 50.52631f);
		// Starts the tank full, matching the refill bar width set just above.
		fuelCount = Screen.width / 2.28571f;

		scoreBackground.pixelInset = new Rect (0, 0, Screen.width / 4.26667f, Screen.height / 30);
		scoreText.fontSize = Mathf.RoundToInt (Screen.width / 20.0f);

		// The level 6 score items and the chase items are optional, so they are sized only when
		// assigned.
		if(scoreBackgroundLevel6 != null)
			scoreBackgroundLevel6.pixelInset = new Rect (0, 0, Screen.width / 4.26667f, Screen.height / 30);
		if(scoreTextLevel6 != null)
		scoreTextLevel6.fontSize = Mathf.RoundToInt (Screen.width / 20.0f);

		scoreMultiplierWindow.pixelInset = new Rect (0, 0, Screen.width / 6.4f, Screen.height / 3.6923f);
		scoreMultiplierOverlay.pixelInset = new Rect (0, 0, Screen.width / 6.4f, Screen.height / 3.6923f);

		if(policeChaseBackground != null)
			policeChaseBackground.pixelInset = new Rect (0, 0, Screen.width, Screen.height / 24f);
		if(policeCar != null)
			policeCar.pixelInset = new Rect (0, 0, Screen.width / 5.1612f, Screen.height / 24f);

		// A missing preference counts as 1, so tilt steering is the default; with tilt the lane
		// buttons are hidden.
		if (PlayerPrefs.GetInt ("accelerometer", 1) == 1) {
			accelerometerControls = true;
		} else {
			accelerometerControls = false;
		}
		if (accelerometerControls) {
			leftButton.gameObject.SetActive (false);
			rightButton.gameObject.SetActive (false);
		} else {
			leftButton.gameObject.SetActive (true);
			rightButton.gameObject.SetActive (true);
		}

		// Baseline for the countdown on timed levels.
		startTime = Time.timeSinceLevelLoad;

		Time.timeScale = 1;
	}

	// Update is called once per frame
	void Update () {
		// Mode logic runs only while gameState is 0. Movement and input below run every frame
		// while this object is active.
		if (stats.gameState == 0) {
			if (useFuelSystem) ManageFuel ();
			if (stats.level == 0) {
				ScoreManager ();
			} 
			if(stats.level == 0)
				ManageArcadeLevels ();
			if (stats.level == 1 || stats.level == 5 || stats.level == 6) {
		  		// Levels 1, 5 and 6 are timed: the remaining seconds replace the score text, and
		  		// the run ends with gameState 3 at zero.
		  		scoreText.text = string.Empty + CountdownManager (); 
				if (CountdownManager () <= 0) {
					stats.gameState = 3;
					gameObject.SetActive (false);
				}
			} else if (stats.level == 2) {
				// Level 2 is a chase: the car is pulled toward full speed and the police car
				// creeps 0.0001 per frame. Reaching x 0.806 ends the run with gameState 3.
				// policeCar must be assigned on this level.
				carSpeed = Mathf.Lerp (carSpeed, carSpeedMax, carSpeedIncreaseDecreaseRate);

				if (policeCar.transform.position.x < 0.806f) {
					policeCar.transform.position = new Vector3 (policeCar.transform.position.x + 0.0001f, policeCar.transform.position.y, policeCar.transform.position.z);
				} else {
					stats.gameState = 3;
					gameObject.SetActive (false);
				}
			} else if (stats.level == 3 || stats.level == 4) {
				if(stats.level != 6)
					scoreText.text = (Mathf.RoundToInt (distanceToBeCovered - transform.position.y)) + "M";
				if (distanceToBeCovered < transform.position.y) {
					stats.gameState = 3;
					gameObject.SetActive (false);
				}
			}

			if (stats.level == 6) {
				// Level 6 also counts distance on its own text, alongside the countdown above, so
				// either one can end it.
				scoreTextLevel6.text = (Mathf.RoundToInt (distanceToBeCovered - transform.position.y)) + "M";
				if (distanceToBeCovered < transform.position.y) {
					stats.gameState = 3;
					gameObject.SetActive (false);
				}
			}
		}

		// Moves forward in local y; resetting the rotation each frame keeps collisions from
		// turning the car.
		transform.Translate (0, carSpeed, 0);
		transform.eulerAngles = new Vector3 (0, 0, 0);

		if (carSpeed > (carSpeedMax * 0.75f)) {
			speedUpOverlay [0].gameObject.SetActive (false);
			speedUpOverlay [1].gameObject.SetActive (true);
		} else {
			speedUpOverlay [0].gameObject.SetActive (true);
			speedUpOverlay [1].gameObject.SetActive (false);
		}
		// Input is ignored once fuel is gone, leaving speed to ManageFuel and the end check below.
		if (accelerometerControls && fuelCount > 0) {
			// In speed-up mode, holding anywhere accelerates, but only while more than 1 unit of
			// fuel remains; releasing eases toward carSpeedMin. While released, the police car
			// closes by 0.002 per unpaused frame, and reaching x 0.2 ends the run with endType 0.
			if (speedUpOnTouch && fuelCount > 0) {
				if (Input.GetMouseButton (0)) {
					if (fuelCount > 1) {
						carSpeed = Mathf.Lerp (carSpeed, carSpeedMax, carSpeedIncreaseDecreaseRate);

					}
					if (stats.level == 5 || stats.level == 6) {
						if (policeCar.transform.position.x < 0.806f) {
							policeCar.transform.position = new Vector3 (policeCar.transform.position.x + 0.0005f, policeCar.transform.position.y, policeCar.transform.position.z);
						}
					}
				} else {
					carSpeed = Mathf.Lerp (carSpeed, carSpeedMin, carSpeedIncreaseDecreaseRate);
					if (policeCar != null) {
						if (policeCar.transform.position.x > 0.2f) {
							if (Time.timeScale != 0) {
								policeCar.transform.position = new Vector3 (policeCar.transform.position.x - 0.002f, policeCar.transform.position.y, policeCar.transform.position.z);
							}
						} else {
							stats.endType = 0;
							stats.gameState = 2;
							gameObject.SetActive (false);
						}
					}
				}
			}
			// Speed-down mode inverts this: holding brakes and, on level 1, lets the police car
			// close in; releasing speeds up and pushes it back toward 0.806.
			if (speedDownOnTouch && fuelCount > 0) {
				if (Input.GetMouseButton (0)) {
					carSpeed = Mathf.Lerp (carSpeed, carSpeedMin, carSpeedIncreaseDecreaseRate);
					if (stats.level == 1) {
						if (policeCar.transform.position.x > 0.2f) {
							policeCar.transform.position = new Vector3 (policeCar.transform.position.x - 0.002f, policeCar.transform.position.y, policeCar.transform.position.z);
						} else {
							stats.endType = 0;
							stats.gameState = 2;
						}
					}
				} else {
					if (fuelCount > 1) {
						carSpeed = Mathf.Lerp (carSpeed, carSpeedMax, carSpeedIncreaseDecreaseRate);
					}
					if (stats.level == 1) {
						if (policeCar.transform.position.x < 0.806f) {
							policeCar.transform.position = new Vector3 (policeCar.transform.position.x + 0.002f, policeCar.transform.position.y, policeCar.transform.position.z);
						}
					}
				}
			}

			// Tilt past 0.2 either way targets that lane, otherwise the centre. The car covers 10%
			// of the remaining gap each frame, so from x 0 toward lane 1.1 it moves to 0.11.
			if (Input.acceleration.x > 0.2f) {
				lanePosition = rightLaneValue;
				transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.1f), transform.position.y, -1);
			} else if (Input.acceleration.x < -0.2f) {
				lanePosition = leftLaneValue;
				transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.1f), transform.position.y, -1);
			} else {
				lanePosition = 0;
				transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.1f), transform.position.y, -1);
			}
		} else if (!accelerometerControls && fuelCount > 0) {
			// With two touches the second finger is tested first and the first only as a fallback,
			// so either finger can hold a button. Steps are 0.05 left and 0.07 right per frame.
			if(Input.touchCount > 1)	{
				if (leftButton.HitTest (Input.GetTouch(1).position)) {
					if (Input.GetTouch (1).phase != TouchPhase.Ended) {
						if (lanePosition > leftLaneValue) {
							lanePosition = lanePosition - 0.05f;
						}
						transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.2f), transform.position.y, -1f);
					}
				}
				else if (leftButton.HitTest (Input.GetTouch(0).position)) {
					if (Input.GetTouch (0).phase != TouchPhase.Ended) {
						if (lanePosition > leftLaneValue) {
							lanePosition = lanePosition - 0.05f;
						}
						transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.2f), transform.position.y, -1f);
					}
				}
	
				if (rightButton.HitTest (Input.GetTouch(1).position)) {
					if (Input.GetTouch (1).phase != TouchPhase.Ended) {
						if (lanePosition < rightLaneValue) {
							lanePosition = lanePosition + 0.07f;
						}
						transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.2f), transform.position.y, -1f);
					}
				}
				else if (rightButton.HitTest (Input.GetTouch(0).position)) {
					if (Input.GetTouch (0).phase != TouchPhase.Ended) {
						if (lanePosition < rightLaneValue) {
							lanePosition = lanePosition + 0.07f;
						}
						transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.2f), transform.position.y, -1f);
					}
				}

				if (speedUpButton.HitTest (Input.GetTouch (1).position)) {
					if (Input.GetTouch (1).phase != TouchPhase.Ended) {
						if (speedUpOnTouch) {
							carSpeed = Mathf.Lerp (carSpeed, carSpeedMax, carSpeedIncreaseDecreaseRate);
						} else if (speedDownOnTouch) {
							carSpeed = Mathf.Lerp (carSpeed, carSpeedMin, carSpeedIncreaseDecreaseRate);
							if (stats.level == 1) {
								if (policeCar.transform.position.x > 0.2f) {
									policeCar.transform.position = new Vector3 (policeCar.transform.position.x - 0.002f, policeCar.transform.position.y, policeCar.transform.position.z);
								} else {
									stats.endType = 0;
									stats.gameState = 2;
								}
							}
						}
					}
				}
				else if (speedUpButton.HitTest (Input.GetTouch (0).position)) {
					if (Input.GetTouch (0).phase != TouchPhase.Ended) {
						if (speedUpOnTouch) {
							carSpeed = Mathf.Lerp (carSpeed, carSpeedMax, carSpeedIncreaseDecreaseRate);
						} else if (speedDownOnTouch) {
							carSpeed = Mathf.Lerp (carSpeed, carSpeedMin, carSpeedIncreaseDecreaseRate);
							if (stats.level == 1) {
								if (policeCar.transform.position.x > 0.2f) {
									policeCar.transform.position = new Vector3 (policeCar.transform.position.x - 0.002f, policeCar.transform.position.y, policeCar.transform.position.z);
								} else {
									stats.endType = 0;
									stats.gameState = 2;
								}
							}
						}
					}
				}
				else {
					// Neither finger is on the speed button, so speed returns toward its resting
					// limit.
					if (speedUpOnTouch) {
						carSpeed = Mathf.Lerp (carSpeed, carSpeedMin, carSpeedIncreaseDecreaseRate);
					} else if (speedDownOnTouch) {
						if (stats.level == 1) {
							if (policeCar.transform.position.x < 0.806f) {
								policeCar.transform.position = new Vector3 (policeCar.transform.position.x + 0.002f, policeCar.transform.position.y, policeCar.transform.position.z);
							}
						}
						carSpeed = Mathf.Lerp (carSpeed, carSpeedMax, carSpeedIncreaseDecreaseRate);
					}
				}
			}
			else if(Input.touchCount > 0)	{
				// With one touch, both lane steps are 0.05.
				if (leftButton.HitTest (Input.GetTouch(0).position)) {
					if (Input.GetTouch (0).phase != TouchPhase.Ended) {
						if (lanePosition > leftLaneValue) {
							lanePosition = lanePosition - 0.05f;
						}
					transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.2f), transform.position.y, -1);
					}
				}
				if (rightButton.HitTest (Input.GetTouch(0).position)) {
					if (Input.GetTouch (0).phase != TouchPhase.Ended) {
						if (lanePosition < rightLaneValue) {
							lanePosition = lanePosition + 0.05f;
						}
					transform.position = new Vector3 (Mathf.Lerp (transform.position.x, lanePosition, 0.2f), transform.position.y, -1);
					}
				}

				if (speedUpButton.HitTest (Input.GetTouch (0).position)) {
					if (Input.GetTouch (0).phase != TouchPhase.Ended) {
						if (speedUpOnTouch) {
							carSpeed = Mathf.Lerp (carSpeed, carSpeedMax, carSpeedIncreaseDecreaseRate);
							Debug.Log ("sdfs");
						} else if (speedDownOnTouch) {
							carSpeed = Mathf.Lerp (carSpeed, carSpeedMin, carSpeedIncreaseDecreaseRate);
							if (stats.level == 1) {
								if (policeCar.transform.position.x > 0.2f) {
									policeCar.transform.position = new Vector3 (policeCar.transform.position.x - 0.002f, policeCar.transform.position.y, policeCar.transform.position.z);
								} else {
									stats.endType = 0;
									stats.gameState = 2;
								}
							}
						}
					}
				}
			}
			// Resting-speed rule for no touch, or for a single touch off the speed button; the
			// two-touch case is handled in the branch above.
			if (Input.touchCount == 0 || (Input.touchCount == 1 && !speedUpButton.HitTest (Input.GetTouch (0).position))) {
				if (speedUpOnTouch) {
					carSpeed = Mathf.Lerp (carSpeed, carSpeedMin, carSpeedIncreaseDecreaseRate);
				} else if (speedDownOnTouch) {
					if (stats.level == 1) {
						if (policeCar.transform.position.x < 0.806f) {
							policeCar.transform.position = new Vector3 (policeCar.transform.position.x + 0.002f, policeCar.transform.position.y, policeCar.transform.position.z);
						}
					}
				carSpeed = Mathf.Lerp (carSpeed, carSpeedMax, carSpeedIncreaseDecreaseRate);
				}
			}
		}

		// Out of fuel and within 0.01 of carSpeedMin ends the run with endType 0. A wrecked car
		// (damage 5 or more) that has slowed to 0.01 ends it with endType 1 on levels 0, 3, 4 and
		// 6, and with endType 0 elsewhere.
		if (fuelCount <= 0 && carSpeed <= carSpeedMin + 0.01) {
			stats.endType = 0;
			stats.gameState = 2;
		} else if (damage >= 5 && carSpeed <= 0.01f) {
			if (stats.level == 0 || stats.level == 3 || stats.level == 6 || stats.level == 4) {
				stats.endType = 1;
				stats.gameState = 2;
			} else {
				stats.endType = 0;
				stats.gameState = 2;
			}
		}
	}

	public void OnCollisionEnter2D(Collision2D other) {
		// Traffic costs 0.03 speed and one damage point. On level 1 it ends the run at once; on
		// level 2 it pushes the police car back 0.1, or ends the run if the gap is already at 0.2.
		if(other.collider.tag == "Traffic") {
			if (stats.level == 1) {
				stats.endType = 0;
				stats.gameState = 2;
			} else if (stats.level == 2) {
				if (policeCar.transform.position.x > 0.2f) { 
					policeCar.transform.Translate (-0.1f, 0, 0);	
				} else {
					stats.endType = 0;
					stats.gameState = 2;
				}
			}
			carSpeed -= 0.03f;
			damage++;
			DamageController ();
			Handheld.Vibrate ();
			audio.PlayOneShot (hitSound);
		}

		// Trucks end the run outright with endType 2, whatever the damage.
		if(other.collider.tag == "Truck") {
			Destroy (other.gameObject);
			Handheld.Vibrate ();
			audio.PlayOneShot (hitSound);
			stats.endType = 2;
			stats.gameState = 2;
		}

		if(other.collider.tag == "Fuel") {
			// Fills the tank and raises the multiplier by one.
			fuelCount = Screen.width / 2.28571f;

			MultiplierManager (1);
			Destroy (other.gameObject);
			audio.PlayOneShot (refuelSound);
		}

		if(other.collider.tag == "Health") {
			// damage must be zeroed before Repair, which picks the sprite and bar height from it.
			damage = 0;
			Repair ();
			Destroy (other.gameObject);
			audio.PlayOneShot (repairSound);
		}
	}

	public void OnTriggerEnter2D(Collider2D other) {
		// Spikes end the run like a truck; a levelComplete trigger refills the tank without
		// changing the multiplier.
		if(other.tag == "Spikes") {
			Destroy (other.gameObject);
			Handheld.Vibrate ();
			audio.PlayOneShot (hitSound);
			stats.endType = 2;
			stats.gameState = 2;
		}
		if(other.tag == "Blockade") {
		}
		if(other.tag == "levelComplete") {
			Refuel ();
		}
	}

	/// <summary>
	/// Redraws the health bar at Screen.height / 34.28571 per point, about 21 pixels each on a
	/// 720-pixel-high screen. Up to damage 4 it swaps the car sprite. Beyond that it shows child 0,
	/// plays the crash sound once and zeroes both speed limits, so Lerp drags the car to a stop.
	/// Every hit also resets the multiplier to 1.
	/// </summary>
	public void DamageController () {
		if (useDamageSystem) {
			healthBarFill.pixelInset = new Rect (0, 0, Screen.width / 37.64705f, Screen.height / 34.28571f * damage);

			if (damage <= 4) {
				GetComponent<SpriteRenderer> ().sprite = carStates [damage];
			} else {
				transform.GetChild (0).gameObject.SetActive (true);
				if (!playedCrashOnce) {
					audio.PlayOneShot (crashSound);
					playedCrashOnce = true;
				}
				carSpeedMax = 0;
				carSpeedMin = 0;
			}
			MultiplierManager (0);
		}
	}

	public void Repair () {
		healthBarFill.pixelInset = new Rect (0, 0, Screen.width / 37.64705f, Screen.height / 34.28571f * damage);
		GetComponent<SpriteRenderer> ().sprite = carStates [damage];
		transform.GetChild (0).gameObject.SetActive (false);
		// Restores the limits only in the wrecked state, where DamageController left both at zero.
		// The fixed values 0.03 and 0.2 are used regardless of the limits before the wreck.
		if (carSpeedMin == 0 && carSpeedMax == 0) {
			carSpeedMin = 0.03f;
			carSpeedMax = 0.2f;
		}
	}

	public void ManageFuel () {
		if (fuelCount > 0) {
			// Burns fuelDecreaseRate pixels per second and shrinks the bar to match; when empty,
			// speed decays 0.5% per frame toward zero.
			fuelCount -= fuelDecreaseRate * Time.deltaTime;
			fuelRefill.pixelInset = new Rect (0, 0, fuelCount, Screen.height / 50.52631f);
		} else {
			if (!playedFuelOnce) {
				audio.PlayOneShot (outOfFuelSound);
				playedFuelOnce = true;
			}
			carSpeed = Mathf.Lerp (carSpeed, 0, 0.005f);
		}

		// The bar turns red below a quarter of full, for example 140 of 560 pixels.
		if (fuelCount < Screen.width / 2.28571f * 0.25f) {
			fuelRefill.color = Color.red;
		} else {
			fuelRefill.color = Color.gray;
		}
	}

	public void ScoreManager() {
		// Score grows with time, speed and multiplier: rate 1000, a 0.02 s frame, speed 0.1 and
		// multiplier 2 add 4 points. The rounded value is mirrored into stats.score.
		score += scoreIncreaseRate * Time.deltaTime * carSpeed * scoreMultiplier;
		scoreText.text = string.Empty + Mathf.RoundToInt (score);
		stats.score = Mathf.RoundToInt (score);


		// Each threshold has its own saved flag, so each achievement is requested at most once
		// while that flag is set. A jump past several thresholds requests all of them in the same
		// frame.
		if (Mathf.RoundToInt (score) > 15000 && PlayerPrefs.GetInt ("a5", 0) == 0) {
			gameServicesManager.getInstance ().unlockAchievement ("ACHIEVEMENT_ID_SCORE_15000");
			PlayerPrefs.SetInt("a5",1);
			PlayerPrefs.Save();
		}
		if (Mathf.RoundToInt (score) > 5000 && PlayerPrefs.GetInt ("a4", 0) == 0) {
			gameServicesManager.getInstance ().unlockAchievement ("ACHIEVEMENT_ID_SCORE_5000");
			PlayerPrefs.SetInt("a4",1);
			PlayerPrefs.Save();
		}
		if (Mathf.RoundToInt (score) > 1000 && PlayerPrefs.GetInt ("a3", 0) == 0) {
			gameServicesManager.getInstance ().unlockAchievement ("ACHIEVEMENT_ID_SCORE_1000");
			PlayerPrefs.SetInt("a3",1);
			PlayerPrefs.Save();
		}
		if (Mathf.RoundToInt (score) > 500 && PlayerPrefs.GetInt ("a2", 0) == 0) {
			gameServicesManager.getInstance ().unlockAchievement ("ACHIEVEMENT_ID_SCORE_500");
			PlayerPrefs.SetInt("a2",1);
			PlayerPrefs.Save();
		}
	}

	public void MultiplierManager(int type) {
		if (useMultiplierSystem) {
			// Type 0 resets to 1 and type 1 adds one, up to 4; any other value only refreshes the
			// overlay. Nothing changes when useMultiplierSystem is off.
			switch (type) {
			case 0: // Reset Multiplier
				scoreMultiplier = 1;
				break;
			case 1: // Increase Multiplier
				if (scoreMultiplier < 4) {
					scoreMultiplier += 1;
				}
				break;
			}
			scoreMultiplierOverlay.texture = multiplierOverlayTextures [scoreMultiplier - 1];
		}
	}

	public void ManageArcadeLevels() {
		// Each arcade level spans 200 units of y, so arcadeLevelCount 3 gives 600. While the car
		// is past that point, indicateLevel is set every frame.
		nextLevelDistance = stats.arcadeLevelCount * 2 * 100f;

		if (gameObject.transform.position.y > nextLevelDistance) {
			stats.indicateLevel = true;
			Debug.Log ("true");
		}
	}

	public int CountdownManager() {
		// Seconds left since Start, rounded: totalTime 60 with 12.6 s elapsed gives 47. The value
		// goes negative once time has run out.
		remainingTime = Mathf.RoundToInt (totalTime - (Time.timeSinceLevelLoad - startTime));
		return remainingTime;
	}


	public void Refuel () {
		// Only the value is reset; ManageFuel redraws the bar width on its next call.
		fuelCount = Screen.width / 2.28571f;
	}

	/// <summary>
	/// Same as a Traffic hit but with two damage points, so damage 4 jumps to 6 and still wrecks
	/// the car. It has no level-specific effects.
	/// </summary>
	public void HitBlockade () {
		carSpeed -= 0.03f;
		damage += 2;
		DamageController ();
		Handheld.Vibrate ();
		audio.PlayOneShot (hitSound);
	}
}
