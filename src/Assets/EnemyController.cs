/*
 * Moves an enemy toward the object tagged Player, shoots while the player is inside its trigger,
 * and ends the run on contact. Static enemies only turn to face the player, with their light on.
 * Mobile ones turn when the distance lies between range and range2, and turn and advance inside
 * range. Trigger enter and exit switch the light between red and white, and trigger stay fires on
 * a randomized cooldown. The first collision freezes both sides and starts GameManager's YouLose
 * coroutine.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {
    private Transform target;
    public float moveSpeed = 5;
    public float rotationSpeed = 5;
    public bool isStaticEnemy;
    public Light myLight;
    private Color normalColor = Color.white;
    private Color shootColor = Color.red;
    public float range = 50;
    public float range2 = 50;
    /// <summary>
    /// stop is never assigned here, so it stays 0. The advance branch therefore covers every
    /// distance above zero up to range.
    /// </summary>
    private float stop;

    public GameObject bulletPrefab;
    public Transform bulletSpawn;
    private Transform myTransform;
    
    public float shootDelay = 1;

    void Awake() {
        myTransform = transform;
    }

    void Start() {
        // Requires an object tagged Player to exist when Start runs.
        target = GameObject.FindWithTag("Player").transform;
    }

    // Update is called once per frame
    void Update() {
        float distance = Vector3.Distance(myTransform.position, target.position);

        if (isStaticEnemy)
        {
            myLight.enabled = true;
            
            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, 
                Quaternion.LookRotation(target.position - myTransform.position), 
                rotationSpeed * Time.deltaTime);
        }
        else
        {
            // Beyond range2 the enemy does nothing. With both ranges at 50, a player 30 away is
            // chased, one exactly 50 away is only faced, and one 60 away is ignored.
            if (distance <= range2 && distance >= range)
            {
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, 
                    Quaternion.LookRotation(target.position - myTransform.position), 
                    rotationSpeed * Time.deltaTime);
            }
            else if (distance <= range && distance > stop)
            {
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, 
                Quaternion.LookRotation(target.position - myTransform.position), 
                rotationSpeed * Time.deltaTime);

                myTransform.position += myTransform.forward * moveSpeed * Time.deltaTime;
            }
            else if (distance <= stop)
            {
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, 
                    Quaternion.LookRotation(target.position - myTransform.position), 
                    rotationSpeed * Time.deltaTime);
            }
        }
    }

    void OnTriggerEnter(Collider col) {
        if(col.CompareTag("Player"))
        {
           myLight.color = shootColor;
        }
    }

    void OnTriggerExit(Collider col) {
        if(col.CompareTag("Player"))
        {
           myLight.color = normalColor;
        }
    }
    bool alreadyTouchPlayer;
    void OnTriggerStay(Collider col) {
        if (col.tag == "Player")
        {
            Attack();
        }
    }

    void OnCollisionEnter(Collision coll) {
        if (coll.gameObject.tag == "Player" && !alreadyTouchPlayer)
        {
            // This flips false to true once, so later touches do not restart the loss sequence.
            alreadyTouchPlayer = !alreadyTouchPlayer;

            moveSpeed = 0;
            // The player is looked up by the object name Player here, not by tag.
            GameObject.Find("Player").GetComponent<PlayerControler>().speed = 0;
            GameObject.Find("Player").GetComponent<PlayerControler>().canMove = false;
            
            GameManager.GM.StartCoroutine("YouLose");
        }
    }

    void Attack() {
        // shootDelay holds the earliest game time of the next shot. It starts at 1, so the first
        // shot can come one second into the game.
        if(Time.time > shootDelay) {
            Fire();

            System.Random r = new System.Random();
            // System.Random.Next excludes the upper bound, so the cooldown is 2 or 3 seconds.
            int rInt = r.Next(2,4);

            shootDelay = Time.time + rInt;
        }
    }

    void Fire() {
        GameObject bullet = Instantiate(bulletPrefab, bulletSpawn.position, Quaternion.identity);
        // The bullet flies at 35 units per second toward where the player was when it fired, and
        // is removed after 3 seconds.
        bullet.GetComponent<Rigidbody>().velocity = (target.position - transform.position).normalized * 35;
        Destroy(bullet, 3.0f);
    }
}
