/*
 * Turns the object into a short-lived particle effect when it collides with anything not tagged
 * Player.
 */
using UnityEngine;

public class RockHit : MonoBehaviour {
    private Vector3 lastSafe;

    void Update() {
        // Holds the position from the previous frame, used to pull the object back out of whatever
        // it struck.
        lastSafe = transform.position;
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.collider.CompareTag("Player")) return;

        Debug.Log("Hit something");

        GetComponentsInChildren<ParticleSystem>(true)[0].gameObject.SetActive(true);

        Destroy(GetComponent<Rigidbody>());
        GetComponent<Collider>().enabled = false;
        GetComponent<Renderer>().enabled = false;
        transform.position = lastSafe;

        Destroy(gameObject, 1.8f);
    }
}
