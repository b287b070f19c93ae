/*
 * Scene-navigation helpers wrapping SceneManager loads and Application.Quit; the credits scroll
 * calls LoadLevel to return to "Menu".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void QuitRequest()
    {
        Application.Quit();
    }

    public void LoadNextLevel()
    {
        int currentSceneIndex = 0;

        // If no build index matches the active scene, the index stays 0 and build index 1 loads.
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            if (SceneManager.GetSceneByBuildIndex(i) == SceneManager.GetActiveScene())
                currentSceneIndex = i;
        }
        
        SceneManager.LoadScene(currentSceneIndex + 1);

    }

    public void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
