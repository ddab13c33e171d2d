/*
 * Saves the typed name under the name key read by the end screen, using Player when the field is
 * empty. It then loads scene 1; Help shows a panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartScreenScript : MonoBehaviour
{
    public InputField PlayerName;
    public GameObject HelpPanel;

    public void OnClickStart() {
        string s;

        if(PlayerName.text == string.Empty)
            s = "Player";
        else
            s = PlayerName.text;

        PlayerPrefs.SetString("name", s);
        Debug.Log(PlayerPrefs.GetString("name"));

        // The scene is chosen by its build index, not by name.
        SceneManager.LoadScene(1);
    }

    public void OnClickHelp() {
        HelpPanel.SetActive(true);
    }
}
