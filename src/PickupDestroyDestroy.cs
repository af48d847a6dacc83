/*
 * Destroys this object once it is more than 3 units below the player or more than 10 units above,
 * using the player found by tag at start.
 */
using UnityEngine;

public class PickupDestroyDestroy : MonoBehaviour
{
    public GameObject player;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        // Applies to all 2D physics, not just this object.
        Physics2D.IgnoreLayerCollision(8, 9, true);
    }

    // Update is called once per frame
    void Update()
    {
        if (player.transform.position.y - transform.position.y > 3)
        {
            Destroy(gameObject);
        }

        if (player.transform.position.y - transform.position.y < -10)
        {
            Destroy(gameObject);
        }
    }
}
