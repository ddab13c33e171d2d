/*
 * Serializable name-and-score record, stored as JSON inside the end screen's best-score list.
 */
using UnityEngine;

[System.Serializable]
public class BestScoreClass {
    public string PlayerName;
    public int PlayerScore;
}
