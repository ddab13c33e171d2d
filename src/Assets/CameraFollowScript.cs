/*
 * Each frame the camera eases toward the player's position plus offset. The step closes a fraction
 * of the gap equal to speed times frame time.
 */
using UnityEngine;

public class CameraFollowScript : MonoBehaviour {
    Transform target;
    public Vector3 offset;
    public float speed = 5;

    void Start() {
        // GameManager.GM is assigned in GameManager's Awake, which runs before any Start.
        target = GameManager.GM.player.transform;
    }

    void Update() {
        transform.position = Vector3.Lerp(transform.position, target.position + offset, speed * Time.deltaTime);
    }
}
