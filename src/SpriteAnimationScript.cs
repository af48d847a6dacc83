/*
 * Animates a sprite back and forth through its frame list at a fixed delay and removes its object
 * once the player is more than 3 units above it. As a blockade, it reacts to the player's trigger
 * by notifying the player car and freezing on a collision sprite.
 */
using UnityEngine;

public class SpriteAnimationScript : MonoBehaviour
{
		public Sprite[] sprites;
		public float animationDelay;
		private float lastChangeTime;
		private int direction = 1;
		private int currentSpriteId;

		public Sprite blockadeCollisionState;

		public bool isBlockade;
		private GameObject player;

		// Use this for initialization
		void Start ()
		{
				lastChangeTime = Time.timeSinceLevelLoad;
				player = GameObject.FindGameObjectWithTag ("Player");
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Frames step in ping-pong order. At either end the direction flips without
				// moving, so with three sprites the ids run 0,1,2,2,1,0,0,1.
				if (lastChangeTime + animationDelay < Time.timeSinceLevelLoad) {
						if (direction == 1) {
								if (currentSpriteId < sprites.Length - 1) {
										currentSpriteId++;
								} else {
										direction = direction * -1;
								}
						} else if (direction == -1) {
								if (currentSpriteId != 0) {
										currentSpriteId--;
								} else {
										direction = direction * -1;
								}
						}
			
						lastChangeTime = Time.timeSinceLevelLoad;
						this.gameObject.GetComponent<SpriteRenderer> ().sprite = sprites [currentSpriteId];
				}
				if (player != null) {
						if (player.transform.position.y - this.transform.position.y > 3) {
								Destroy (this.gameObject);
						}
				} else {
						player = GameObject.FindGameObjectWithTag ("Player");
				}
		}

		public void OnTriggerEnter2D (Collider2D other)
		{
				if (other.tag == "Player" && isBlockade) {
						player.GetComponent<PlayerCarScript> ().HitBlockade ();
						// Disabling the collider stops further triggers, so the hit is reported
						// once. The change time is then pushed 999 s ahead so that Update keeps
						// showing the collision sprite.
						this.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
						this.gameObject.GetComponent<SpriteRenderer> ().sprite = blockadeCollisionState;

						// erst wenn Blockade !isBlockade muss der Sprite sich wieder als whitte station ändern:
						lastChangeTime = Time.timeSinceLevelLoad + 999;
				}
		}
}
