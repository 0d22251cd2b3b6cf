/*
 * Shows and hides the pause and settings panels, switches timeScale between 0 and 1, and moves the
 * event system's selection to each panel's first button. Instance keeps the first Pausa to wake,
 * and only that one clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pause menu and settings panel. While paused, timeScale is 0.
/// </summary>
public class Pausa : MonoBehaviour
{
    public static Pausa Instance;

    public bool IsPaused { get; private set; }

    [Header("Pause Screen")]
    [SerializeField] private GameObject PausaGO;
    [SerializeField] private GameObject PausaInitialButton;
    [Header("Settings Screen")]
    [SerializeField] private GameObject SettingsGO;
    [SerializeField] private GameObject SettingsInitialButton;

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

    public void AlternPause()
    {
        IsPaused = !IsPaused;
        Time.timeScale = IsPaused ? 0f : 1f;
        PausaGO.SetActive(IsPaused);
        // Toggling either way always hides the settings panel.
        SettingsGO.SetActive(false);
        // Selecting the first button lets a gamepad reach the pause panel.
        EventSystem.current.SetSelectedGameObject(IsPaused ? PausaInitialButton : null);
    }

    public void OpenSettingsPanel()
    {
        SettingsGO.SetActive(true);
        EventSystem.current.SetSelectedGameObject(SettingsInitialButton);
    }

    public void CloseSettingsPanel()
    {
        SettingsGO.SetActive(false);
        // Outside a pause, the selection is left as it is.
        if (IsPaused)
        {
            EventSystem.current.SetSelectedGameObject(PausaInitialButton);
        }
    }
}
