using UnityEngine;

public class RoadScript : MonoBehaviour
{
		public GameObject player;

		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Once the player is 12 or more units past this segment, it jumps 36 ahead, so a
				// segment at y 0 moves to y 36.
				if (player.transform.position.y - this.transform.position.y >= 12) {
						// 36 für Straße1, 16.46 für Wiese
						this.transform.position = new Vector3 (0, this.transform.position.y + 36, 0);
				}
		}
}
