/*
 * Scene singleton holding the level settings and prefabs read by the other scripts. It also places
 * enemies and collectables, keeps the score, and moves to the loss scene. Awake publishes GM and
 * derives the obstacle count before any Start reads them. Start then places enemies at fixed
 * spots, spawns the first collectables and captures the notice text colour. CollectableGrabed
 * raises the score and flashes that text, while YouLose saves LastScore for the end screen. In the
 * editor, the two debug flags trigger a one-shot spawn or a park rebuild from OnDrawGizmos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    public static GameManager GM;

    [Header("Debug")]
    public bool checkSpawn;
    public bool regenerate;

    [Space(10)]
    [Header("Player")]
    public GameObject player;

    [Space(10)]
    [Header("Enemys")]
    [Range(1, 3)]
    public int enemyQuantity = 1;
    public GameObject[] enemyChars;
    public GameObject enemyStatic;
    
    /// <summary>
    /// Indices 0 to 2 serve the moving enemies, and enemyQuantity is limited to 3. Index 3 is the
    /// centre spot for the static enemy.
    /// </summary>
    private Vector3[] EnemyPos = new Vector3[4];
    
    [Header("Collectable")]
    [Range(1, 3)]
    public int collectablesQuantity = 1;
    public GameObject[] collectable;
    public ParticleSystem Particles;

    [Space(10)]
    [Header("World Creation Settings")]
    [Range(10,20)]
    public int tilesX = 10;
    [Range(10, 20)]
    public int tilesY = 10;
    public GameObject[] grassModules;
    public GameObject[] sideWalksModules;
    public GameObject[] housesModules;
    public GameObject[] ObstaclesModules;

    [HideInInspector]
    public int maxNumberOfObstacles;

    [Space(10)]
    [Header("Canvas Elements")]
    //Text
    public Text grabedEggText;
    private Color textColor;
    public Text scoreText;
    private int score;

    //Scripts
    [Space(10)]
    [Header("Scripts")]
    public WorldGenerator worldGenerator;

    //Camera
    [Space(10)]
    [Header("Camera")]
    public Camera cam;

    //Others
    Vector3 PosiblePos = new Vector3();

    void Awake() {
        GM = this;
        // Ten percent of the tiles, rounded: 10 by 10 gives 10 obstacles, and 20 by 20 gives 40.
        maxNumberOfObstacles = Mathf.RoundToInt(tilesX * tilesY * 0.1f);
    }

    void Start() {
        //Spawn Enemy and collectables
        EnemyPos[0] = new Vector3((tilesX+2) * 1.6f, 0.2f, (tilesY+2) * 1.6f);
        EnemyPos[1] = new Vector3(-1.6f * 3, 0.2f, (tilesY+2) * 1.6f);
        EnemyPos[2] = new Vector3((tilesX+2) * 1.6f, 0.2f, -1.6f * 3);
        // Integer division: tilesX 15 gives 7, so x is 11.2.
        EnemyPos[3] = new Vector3(tilesX / 2 * 1.6f, 0.2f, tilesY/2 * 1.6f);
        AddEnemys();
        for (int i = 0; i < collectablesQuantity; i++)
        {
            SpawnCollectable();
        }

        textColor = grabedEggText.color;
    }

    void AddEnemys() {
        for (int i = 0; i < enemyQuantity; i++)
        {
            Instantiate(enemyChars[Random.Range(0, enemyChars.Length)], EnemyPos[i], Quaternion.identity);
        }
        GameObject go = Instantiate(enemyStatic, EnemyPos[3], Quaternion.identity);
        go.GetComponent<EnemyController>().isStaticEnemy = true;
    }

    public void SpawnCollectable() {
        // CanSpawn is true when the box overlaps something on layer 3. A true result therefore
        // means the point is occupied, and the method retries with a new random point.
        PosiblePos = new Vector3(Random.Range(-1.6f, tilesX * 1.6f), 1.2f, Random.Range(-1.6f, tilesY * 1.6f));
        if (CanSpawn(PosiblePos))
        {
            SpawnCollectable();
        }
        else
        {
            // The integer Random.Range excludes its upper bound, so only entries 0 and 1 of
            // collectable are ever chosen.
            Instantiate(collectable[Random.Range(0,2)], PosiblePos - new Vector3(0,0.7f,0), Quaternion.identity);
        }
    }

    public void CollectableGrabed() {
        AddScore();

        StartCoroutine("AlphaText");
    }

    void AddScore() {
        score++;
        // The score is zero-padded to four digits, for example 12 becomes 0012.
        scoreText.text = "Score: " +score.ToString("0000");
    }

    IEnumerator AlphaText() {
        // The grab notice is shown, then hidden after one second by setting the alpha to 0.
        textColor.a = 255;
        grabedEggText.color = textColor;

        yield return new WaitForSeconds(1);
        textColor.a = 0;
        grabedEggText.color = textColor;
    }

    public bool CanSpawn(Vector3 spawnPos) {
        // The half-extents of 1 test a 2-unit cube, and the mask 1 << 3 limits the test to layer
        // 3.
        return Physics.CheckBox(spawnPos, new Vector3(1, 1, 1), Quaternion.identity, 1 << 3);
    }

    public IEnumerator YouLose() {
        // EndScreenScript reads LastScore to update the best-score table. The scene change waits 2
        // seconds.
        PlayerPrefs.SetInt("LastScore", score);

        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("LostScene");
    }

    void OnDrawGizmos() {
        if (checkSpawn) {
            // Clearing the flag makes each tick of the checkbox act once.
            checkSpawn = !checkSpawn;
            SpawnCollectable();
        }
        if (regenerate) {
            regenerate = !regenerate;

            Debug.Log(worldGenerator.gameObject.transform.childCount);
            // Destroy is deferred to the end of the frame, so childCount and the indices stay
            // stable during this loop.
            for (int i = 0; i < worldGenerator.gameObject.transform.childCount; i++)
            {
                Destroy(worldGenerator.gameObject.transform.GetChild(i).gameObject);
            }
            worldGenerator.ClearList();
            worldGenerator.GeneratePark();
        }
    }
}
