/*
 * When a bullet hits the object tagged Player, it lowers speed by one while positive and
 * rotationSpeed by 20 while above 20. For example, 180 becomes 160, and 30 becomes 10.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {
    void OnCollisionEnter(Collision col) {
        if (col.gameObject.CompareTag("Player"))
        {
            if (col.gameObject.GetComponent<PlayerControler>().speed > 0)
            {
                col.gameObject.GetComponent<PlayerControler>().speed--;
            }
            if (col.gameObject.GetComponent<PlayerControler>().rotationSpeed > 20)
            {
                col.gameObject.GetComponent<PlayerControler>().rotationSpeed -= 20;
            }
        }
    }
}
