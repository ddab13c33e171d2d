/*
 * Builds the park around a tilesX by tilesY grid of 1.6-unit cells, using sizes and prefab arrays
 * copied from GameManager in Start. GeneratePark starts a fixed chain: grass fills the grid, and
 * sidewalks ring it one cell out. Rotated houses line the four sides further out, four angled
 * bound colliders sit near the corners, and random obstacles come last. Every object is parented
 * to this transform and recorded in usedModules. GameManager's regenerate path destroys the
 * children, clears the list and calls GeneratePark again.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class WorldGenerator : MonoBehaviour {
    int tilesX;
    int tilesY;
    int maxNumberOfObstacles;

    public GameObject boundCollider;

    GameObject player;

    GameObject[] grassModules;
    GameObject[] sideWalksModules;
    GameObject[] housesModules;
    GameObject[] ObstaclesModules;

    List<GameObject> usedModules = new List<GameObject>();

    Vector3 PosiblePos = new Vector3();

    /// <summary>
    /// Start relies on GameManager.GM having been set in its Awake.
    /// </summary>
    void Start() {
        //Get settings.
        tilesX = GameManager.GM.tilesX;
        tilesY = GameManager.GM.tilesY;
        maxNumberOfObstacles = GameManager.GM.maxNumberOfObstacles;
        grassModules = GameManager.GM.grassModules;
        sideWalksModules = GameManager.GM.sideWalksModules;
        housesModules = GameManager.GM.housesModules;
        ObstaclesModules = GameManager.GM.ObstaclesModules;

        //Start generation.
        GeneratePark();
    }

    //Generate Grass.
    public void GeneratePark() {
        for (int i = 0; i < tilesX; i++)
        {
            for (int p = 0; p < tilesY; p++)
            {
                // Cell (i, p) sits at (1.6i, 0, 1.6p), so a 10 by 10 grid spans 0 to 14.4 on each
                // axis.
                usedModules.Add(Instantiate(grassModules[UnityEngine.Random.Range(0, grassModules.Length)], new Vector3(1.6f * i, 0, 1.6f * p), Quaternion.identity, transform));
            }
        }
        GenerateSideWalk();
    }

    //Next generate SideWalks.
    void GenerateSideWalk() {
        // Each run places tilesY + 1 pieces per side. With tilesY 10, the left column covers z
        // -1.6 to 14.4 and the right column covers 16 down to 0. Together with the rows below,
        // each corner cell is filled once.
        for (int i = 0; i <= tilesY; i++)
        {
            usedModules.Add(Instantiate(sideWalksModules[UnityEngine.Random.Range(0, sideWalksModules.Length)], new Vector3(-1.6f, 0, -1.6f + 1.6f * i), Quaternion.identity, transform));
            usedModules.Add(Instantiate(sideWalksModules[UnityEngine.Random.Range(0, sideWalksModules.Length)], new Vector3(1.6f * tilesX, 0, (1.6f * tilesY) - 1.6f * i), Quaternion.identity, transform));
        }
        for (int p = 0; p <= tilesX; p++)
        {
            // The top row runs x -1.6 to 14.4 at z 16, and the bottom row runs x 16 down to 0 at z
            // -1.6.
            usedModules.Add(Instantiate(sideWalksModules[UnityEngine.Random.Range(0, sideWalksModules.Length)], new Vector3(-1.6f + 1.6f * p, 0, 1.6f * tilesY), Quaternion.identity, transform));
            usedModules.Add(Instantiate(sideWalksModules[UnityEngine.Random.Range(0, sideWalksModules.Length)], new Vector3(1.6f * tilesX - (1.6f * p), 0, -1.6f), Quaternion.identity, transform));
        }
        GenerateHouses();
    }

    //Next Generate Houses.
    void GenerateHouses() {
        // Integer division sets the count: tilesY 10 gives 12 / 4 + 1 = 4, so five houses per
        // side, at z -6.4 to 19.2 in steps of 6.4.
        for (int i = 0; i <= (tilesY + 2) / 4 + 1; i++)
        {
            usedModules.Add(Instantiate(housesModules[UnityEngine.Random.Range(0, housesModules.Length)], new Vector3(-15, 0, -6.4f + 6.4f * i), Quaternion.Euler(0, -90, 0), transform));
            usedModules.Add(Instantiate(housesModules[UnityEngine.Random.Range(0, housesModules.Length)], new Vector3(tilesX * 1.6f + 15, 0, -6.4f + 6.4f * i), Quaternion.Euler(0, 90, 0), transform));
        }
        // With tilesX 10 the limit is 5, giving six houses per row, at x -6.4 to 25.6.
        for (int p = 0; p <= (tilesX + 2) / 4 + 2; p++)
        {
            usedModules.Add(Instantiate(housesModules[UnityEngine.Random.Range(0, housesModules.Length)], new Vector3(-6.4f + 6.4f * p, 0, -15), Quaternion.Euler(0, 0, 0), transform));
            usedModules.Add(Instantiate(housesModules[UnityEngine.Random.Range(0, housesModules.Length)], new Vector3(-6.4f + 6.4f * p, 0, tilesY * 1.6f + 15), Quaternion.Euler(0, 180, 0), transform));
        }
        GenerateBoundsColliders();
    }

    //Next Generate Bounds Objects.
    void GenerateBoundsColliders() {
        // The four colliders sit just past the house lines, at -12.8 or about 15 beyond each far
        // edge, each with its own yaw.
        usedModules.Add(Instantiate(boundCollider, new Vector3(-12.8f, 0, -12.8f), Quaternion.Euler(0, 40, 0), transform));
        usedModules.Add(Instantiate(boundCollider, new Vector3(-12.8f, 0, tilesY * 1.6f + 10), Quaternion.Euler(0, 120, 0), transform));
        usedModules.Add(Instantiate(boundCollider, new Vector3(tilesX * 1.6f + 15, 0, tilesY * 1.6f + 10), Quaternion.Euler(0, 60, 0), transform));
        usedModules.Add(Instantiate(boundCollider, new Vector3(tilesX * 1.6f + 15, 0, -12.8f), Quaternion.Euler(0, 130, 0), transform));
        AddObstacles();
    }

    //Last generate Obstacles.
    void AddObstacles() {
        // The count comes from GameManager as ten percent of the tiles.
        for (int i = 0; i < maxNumberOfObstacles; i++)
        {
            // The range starts at -1.6, so points can also land on the low sidewalk strip.
            PosiblePos = new Vector3(UnityEngine.Random.Range(-1.6f, tilesX * 1.6f), 1.2f, UnityEngine.Random.Range(-1.6f, tilesY * 1.6f));


            // A true result means the point is occupied. That starts a new full AddObstacles pass
            // and ends this one, keeping the obstacles this pass already placed.
            if (GameManager.GM.CanSpawn(PosiblePos))
            {
                AddObstacles();
                break;
            }
            else
            {
                // The obstacle is lowered 1 unit, to y 0.2, and given a random yaw.
                usedModules.Add(Instantiate(ObstaclesModules[UnityEngine.Random.Range(0, ObstaclesModules.Length)], 
                    PosiblePos - new Vector3(0, 1 , 0), Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0), transform));
            }
        }
    }
    /// <summary>
    /// This only empties the list; destroying the objects is left to the caller.
    /// </summary>
    public void ClearList() {
        usedModules.Clear();
    }
}
