/*
 * When the player enters this trigger, the grab is scored and the shared particle effect plays at
 * this spot. A replacement then spawns and this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectableScript : MonoBehaviour {
    private ParticleSystem particles;
    private Text grabedEggText;

    void Start() {
        // A single shared particle system is moved to each grab instead of creating a new one per
        // collectable.
        particles = GameManager.GM.Particles;
    }
    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player")
        {
            GrabedEgg();
        }
    }

    void GrabedEgg() {
        GameManager.GM.CollectableGrabed();

        particles.transform.position = transform.position;
        particles.Play();

        // The replacement is spawned before Destroy, so the number of collectables on the field
        // stays constant.
        GameManager.GM.SpawnCollectable();
        Destroy(gameObject);
    }
}
