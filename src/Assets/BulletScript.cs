using UnityEngine;

public class BulletScript : MonoBehaviour {
    void OnCollisionEnter(Collision col) {
        if (col.gameObject.CompareTag("Player"))
        {
            col.gameObject.GetComponent<PlayerControler>().speed--;
            col.gameObject.GetComponent<PlayerControler>().rotationSpeed -= 20;
        }
    }
}
