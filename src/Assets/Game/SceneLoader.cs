/*
 * Loads the game scene on request and, when Escape is pressed, saves the current GameStatus and
 * quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void StartGame() {
        SceneManager.LoadScene("Game");
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            SaveSystem.SaveData(FindObjectOfType<GameStatus>());
            Application.Quit();
        }
    }
}
