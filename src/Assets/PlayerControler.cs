/*
 * Moves a CharacterController from the keyboard: W drives forward and A or D steer, with no
 * reverse key. The move direction turns toward the wanted direction at rotationSpeed degrees per
 * second. It is then scaled by speed and given a downward pull, and the body faces it while a key
 * is held.
 */
using UnityEngine;

public class PlayerControler : MonoBehaviour {
    CharacterController controller;

    Vector3 moveDirection = Vector3.zero;
    Vector3 forward = Vector3.zero;
    Vector3 right = Vector3.zero;

    float gravity = 20.0f;

    float verticalInput = 0;
    float horizontalInput = 0;

    public float speed = 5.0f;
    public float rotationSpeed = 180.0f;
    [HideInInspector]
    public bool canMove = true;

    void Start() {
        controller = gameObject.GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update() {
        // The floor of 2 keeps bullet hits from stopping the player. Once canMove is false after
        // enemy contact, a speed of 0 stays.
        if (speed < 2 && canMove)
        {
            speed = 2.0f;
        }


        forward = transform.forward;
        // This rotates forward 90 degrees clockwise about Y, so forward (0,0,1) gives right
        // (1,0,0).
        right = new Vector3(forward.z, 0, -forward.x);

        verticalInput = 0;
        horizontalInput = 0;

        if (Input.GetKey(KeyCode.W))
        {
            verticalInput = 1f;
        }
        if (Input.GetKey(KeyCode.D))
        {
            horizontalInput = 1f;
        }
        // A is checked after D, so holding both steers left.
        if (Input.GetKey(KeyCode.A))
        {
            horizontalInput = -1f;
        }


        Vector3 desiredMoveDirection = horizontalInput * right + verticalInput * forward;
        // The large magnitude limit lets the length change at once, while only the angle is
        // rate-limited.
        moveDirection = Vector3.RotateTowards(moveDirection, desiredMoveDirection, (rotationSpeed * Mathf.Deg2Rad) * Time.deltaTime, 1000f);
        
        Vector3 newDirection = moveDirection * Time.deltaTime * speed;
        // Gravity is a fixed 20 times frame time each frame and does not accumulate.
        newDirection.y -= gravity * Time.deltaTime;
        controller.Move(newDirection);

        if (desiredMoveDirection != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(moveDirection);
        }
    }
}
