using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen overlay in, then loads the next scene.
/// </summary>
public class SceneTransitionManager : MonoBehaviour
{
    public static SceneTransitionManager Instance;

    [Header("Fade")]
    [SerializeField] private Image fadeImage;
    [SerializeField] private float fadeDuration = 1f;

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

    public void FadeInToNextScene(string name)
    {
        StartCoroutine(FadeIn(name));
    }

    IEnumerator FadeIn(string name)
    {
        fadeImage.gameObject.SetActive(true);
        Color color = fadeImage.color;
        float tiempo = 0f;
        while (tiempo < fadeDuration)
        {
            // Unscaled time, so the fade also runs while the game is paused.
            tiempo += Time.unscaledDeltaTime;
            color.a = Mathf.Clamp01(tiempo / fadeDuration);
            fadeImage.color = color;
            yield return null;
        }
        SceneManager.LoadScene(name);
    }
}
