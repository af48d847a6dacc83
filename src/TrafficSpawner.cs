/*
 * Spawns traffic and pickups at random spawn points while the game state is 0 and a player exists.
 * Traffic appears after a random delay between the min and max, only when the player car is more
 * than 0.02 above its minimum speed. Its speed is set below the player's by an amount chosen by
 * level. Pickups run on their own independent random timer.
 */
using UnityEngine;

public class TrafficSpawner : MonoBehaviour
{
		public GameObject[] spawner;
		public GameObject[] spawnObject;

		public float spawnDelayMin;
		public float spawnDelayMax;

		float spawnDelay;
		float startTime;

		int lastSpawn;

		public GameObject[] pickupObjects;

		public float pickupSpawnDelayMin;
		public float pickupSpawnDelayMax;
	
		float pickupSpawnDelay;
		float lastPickupSpawn;

		public GameObject player;
		GameObject clone;
		GameStatistics stats;

		// Use this for initialization
		void Start ()
		{
				stats = GameStatistics.GetInstance ("TrafficSpawner");
				// spawnDelay starts at 0, so the first traffic spawn waits at least one second.
				startTime = Time.timeSinceLevelLoad + 1;
				player = GameObject.FindGameObjectWithTag ("Player");
				
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (stats.gameState == 0 && player != null) {
						player = GameObject.FindGameObjectWithTag ("Player");
						if (startTime + spawnDelay < Time.timeSinceLevelLoad && player.GetComponent<PlayerCarScript>().carSpeed > player.GetComponent<PlayerCarScript>().carSpeedMin + 0.02f) {
								clone = Instantiate (spawnObject [Random.Range (0, spawnObject.Length)], spawner [Random.Range (0, spawner.Length)].transform.position,
				                   transform.rotation) as GameObject;
								if (stats.level == 0) {
										// Traffic starts slower than the player. At level 0 a
										// player speed of 0.3 gives 0.15 to 0.26. Levels other
										// than 0 to 4 keep the prefab's speed.
										clone.GetComponent<TrafficCarScript> ().carSpeed = player.GetComponent<PlayerCarScript> ().carSpeed - Random.Range (0.04f, 0.15f);
								} else if (stats.level == 1 || stats.level == 2) {
										clone.GetComponent<TrafficCarScript> ().carSpeed = player.GetComponent<PlayerCarScript> ().carSpeed - Random.Range (0.05f, 0.1f);
								} else if (stats.level == 3 || stats.level == 4) {
										clone.GetComponent<TrafficCarScript> ().carSpeed = player.GetComponent<PlayerCarScript> ().carSpeed - Random.Range (0.04f, 0.15f);
								}
								// Negative speeds are raised to 0.01 here only when this spawner's
								// own tag is the lowercase "traffic".
								if (this.gameObject.tag == "traffic" && clone.GetComponent<TrafficCarScript> ().carSpeed < 0) {
										clone.GetComponent<TrafficCarScript> ().carSpeed = 0.01f;
								}
				
								startTime = Time.timeSinceLevelLoad;
								spawnDelay = Random.Range (spawnDelayMin, spawnDelayMax);
				 
						}

						if (pickupObjects.Length > 0) {
								// pickupSpawnDelay and lastPickupSpawn both start at 0, so the
								// first pickup appears on the first frame that passes the outer
								// check.
								if (lastPickupSpawn + pickupSpawnDelay < Time.timeSinceLevelLoad) {
										Instantiate (pickupObjects [Random.Range (0, pickupObjects.Length)], spawner [Random.Range (0, spawner.Length)].transform.position, transform.rotation);
										lastPickupSpawn = Time.timeSinceLevelLoad;
										pickupSpawnDelay = Random.Range (pickupSpawnDelayMin, pickupSpawnDelayMax);
								}
						}
				} else if (player == null) {
						player = GameObject.FindGameObjectWithTag ("Player");
				}
		}
}
