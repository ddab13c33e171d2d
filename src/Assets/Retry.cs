/*
 * Loads the scene named Gameplay, starting a fresh run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Retry : MonoBehaviour
{
    public void RestarGame() {
        SceneManager.LoadScene("Gameplay");
    }
}
