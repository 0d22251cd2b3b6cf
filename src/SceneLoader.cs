/*
 * A scene-wide singleton that loads scenes by name, going through SceneTransitionManager's fade
 * when one exists and loading at once otherwise, and that quits the application. The first
 * instance to wake registers itself, and OnDestroy clears the reference only if it still points to
 * that instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void LoadSceneWithTransition(string name)
    {
        // Without a transition manager in the scene, the load happens immediately with no fade.
        if (SceneTransitionManager.Instance != null)
        {
            Debug.Log("Loading scene with transition: " + name);
            SceneTransitionManager.Instance.FadeInToNextScene(name);
        }
        else
        {
            LoadScene(name);
        }
    }

    public void ExitGame()
    {
        // Application.Quit has no effect inside the editor.
        Application.Quit();
    }
}
