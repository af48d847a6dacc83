/*
 * Moves a traffic car up the road each frame at a speed that eases toward a base value and is
 * briefly boosted after bumps. The car is destroyed once it falls more than 3 units behind the
 * player or gets more than 10 ahead.
 */
using UnityEngine;

public class TrafficCarScript : MonoBehaviour
{
		public float carSpeed;
		public GameObject player;

		public float speedTime;
		public float SpeedStartTime;
		float speedBackup;

		bool speedUp;

		// Use this for initialization
		void Start ()
		{
				player = GameObject.FindGameObjectWithTag ("Player");
				// Layers 8 and 9 are set to ignore each other's collisions for the whole physics
				// world, not just for this car.
				Physics2D.IgnoreLayerCollision (8, 9);
				speedBackup = carSpeed;
		}

		void Update ()
		{
				if (carSpeed <= 0) {
						carSpeed = 0.01f;
				}
				transform.eulerAngles = new Vector3 (0, 0, 0);
				if (player != null) {
						if (speedUp) {
								// During a boost the speed moves 70% of the way toward the base
								// plus 0.3 each frame. For example, base 0.1 starting at 0.1 gives
								// 0.1 + 0.7 * 0.3 = 0.31.
								carSpeed = Mathf.Lerp (carSpeed, speedBackup + 0.3f, 0.7f);
								transform.Translate (0, carSpeed, 0);
								if (SpeedStartTime + speedTime < Time.timeSinceLevelLoad) {
										speedUp = false;
										// Each boost that ends raises the base speed by 0.01 for
										// good. With the 0.01 that OnCollisionEnter2D adds, a player
										// bump adds 0.02 in total.
										speedBackup = speedBackup + 0.01f;
												
								}
						} else {
								carSpeed = Mathf.Lerp (carSpeed, speedBackup, 0.2f);
								transform.Translate (0, carSpeed, 0);
						}
			
						if (player.transform.position.y - this.transform.position.y > 3) {
								Destroy (this.gameObject);
						}
						if (player.transform.position.y - this.transform.position.y < -10) {
								Destroy (this.gameObject);
						}

				} else if (player == null) {
						player = GameObject.FindGameObjectWithTag ("Player");
				}
		}
	


		public void OnCollisionEnter2D (Collision2D other)
		{
				if (other.collider.tag == "Player") {
						speedUp = true;
					
						SpeedStartTime = Time.timeSinceLevelLoad;
						
						speedBackup = speedBackup + 0.01f;
				}

				if (other.collider.tag == "Traffic" || other.collider.tag == "Truck") {
						// In a traffic bump only the car in front (higher y) is boosted. The one
						// behind loses 0.01 of base speed for good.
						if (this.transform.position.y > other.transform.position.y) {
								speedUp = true;
								
								SpeedStartTime = Time.timeSinceLevelLoad;
								
								speedBackup = speedBackup + 0.01f;
						} else {
								speedBackup = speedBackup - 0.01f;
						}
				}

		}
}
