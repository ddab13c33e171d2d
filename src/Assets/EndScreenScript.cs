/*
 * Inserts the last run's score into a stored top-three table and shows it. Awake reads the saved
 * JSON, and CheckBestScores parses it, falling back to the inspector default BSTest when nothing
 * is saved. The score goes into the first slot it beats, with lower entries shifting down and the
 * last one dropping off. The result is saved back to PlayerPrefs before SetScoresUI fills the text
 * pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndScreenScript : MonoBehaviour {
    [System.Serializable]
    public class BestScoreJson {
        public BestScoreClass[] BestScoresClass = new BestScoreClass[3];
    }

    [System.Serializable]
    public struct BestScoreText {
        public Text Name, Score;
    }

    public BestScoreJson BSTest;
    private string BestScoresString;
    /// <summary>
    /// SetScoresUI uses this array's indices on the stored list, so it must not be longer than
    /// BestScoresClass.
    /// </summary>
    public BestScoreText[] BestScoresUI = new BestScoreText[3];

    void Awake() {
        BestScoresString = PlayerPrefs.GetString("BestScores");
        CheckBestScores();
    }

    void CheckBestScores() {
        int LastScore = PlayerPrefs.GetInt("LastScore", 0);
        BestScoresString = PlayerPrefs.GetString("BestScores", JsonUtility.ToJson(BSTest));
        BestScoreJson BestScoreList = JsonUtility.FromJson<BestScoreJson>(BestScoresString);

        // Ties do not insert, because the comparison is strict; an equal score lands below the
        // existing one.
        for (int i = 0; i < BestScoreList.BestScoresClass.Length; i++)
        {
            if (LastScore > BestScoreList.BestScoresClass[i].PlayerScore)
            {
                // This shifts entries from i onward down by one, overwriting the last. For
                // example, with [50,30,10] and LastScore 40, i is 1 and one element is copied,
                // giving [50,30,30]. The next lines then turn that into [50,40,30].
                System.Array.Copy(BestScoreList.BestScoresClass, i, BestScoreList.BestScoresClass, i + 1, BestScoreList.BestScoresClass.Length - i - 1);
                BestScoreList.BestScoresClass[i] = new BestScoreClass();
                // The name comes from the name key written by the start screen.
                BestScoreList.BestScoresClass[i].PlayerName = PlayerPrefs.GetString("name", "Player");
                BestScoreList.BestScoresClass[i].PlayerScore = LastScore;
                break;
            }
        }

        BestScoresString = JsonUtility.ToJson(BestScoreList);
        PlayerPrefs.SetString("BestScores", BestScoresString);
        SetScoresUI();
    }

    void SetScoresUI() {
        if (BestScoresString != string.Empty)
        {
            BestScoreJson BestScoreList = JsonUtility.FromJson<BestScoreJson>(BestScoresString);
            for (int i = 0; i < BestScoresUI.Length; i++)
            {
                BestScoresUI[i].Name.text = BestScoreList.BestScoresClass[i].PlayerName;
                // The score is zero-padded to four digits, for example 7 becomes 0007.
                BestScoresUI[i].Score.text = BestScoreList.BestScoresClass[i].PlayerScore.ToString("0000");
            }

        }
    }

    public void RestarGame() {
        SceneManager.LoadScene("Gameplay");
    }
}
