/*
 * Drives the title screen by switching between the start and credits panels and handing the
 * settings panel off to the Pausa singleton. Whenever a panel opens, it moves EventSystem
 * selection to that panel's first button so that gamepad or keyboard navigation works. Start locks
 * the player's movement, and CloseAllPanels unlocks it and marks the game as started;
 * PlayerController.Pause checks GetGameStarted, so pausing stays blocked until then.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour
{
    public static MainMenu Instance;

    [Header("Start Screen")]
    [SerializeField] private GameObject StartGO;
    [SerializeField] private  GameObject StartInitialButton;
    [Header("Credits Screen")]
    [SerializeField] private GameObject CreditsGO;
    [SerializeField] private GameObject CreditsInitialButton;

    /// <summary>
    /// Looked up once by the "Player" tag in Start; if no such object exists, the movement lock and
    /// GameStarted are never set.
    /// </summary>
    private GameObject player;
    private bool GameStarted = false;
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

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        OpenStartPanel();
        player = GameObject.FindGameObjectWithTag("Player");
        if (player != null && player.TryGetComponent(out PlayerController playerController))
        {
            playerController.PuedeMoverse = false;
        }
    }

    public void OpenStartPanel()
    {
        StartGO.SetActive(true);
        CreditsGO.SetActive(false);
        Pausa.Instance.CloseSettingsPanel();
        EventSystem.current.SetSelectedGameObject(StartInitialButton);
    }

    /// <summary>
    /// Reselects the start button only when the start panel is visible, so calling it while another
    /// panel is open leaves that panel's selection alone.
    /// </summary>
    public void SetActiveStartPanelInitialButton()
    {
        if(StartGO.activeSelf)
        {
            EventSystem.current.SetSelectedGameObject(StartInitialButton);
        }
    }

    public void OpenCreditsPanel()
    {
        StartGO.SetActive(false);
        CreditsGO.SetActive(true);
        Pausa.Instance.CloseSettingsPanel();
        EventSystem.current.SetSelectedGameObject(CreditsInitialButton);
    }

    /// <summary>
    /// Hides the credits panel but leaves the start panel's active state as it is.
    /// </summary>
    public void OpenSettingsPanel()
    {
        CreditsGO.SetActive(false);
        Pausa.Instance.OpenSettingsPanel();              
    }

    public void CloseAllPanels()
    {
        StartGO.SetActive(false);
        CreditsGO.SetActive(false);
        Pausa.Instance.CloseSettingsPanel();
        EventSystem.current.SetSelectedGameObject(null);

        if (player != null && player.TryGetComponent(out PlayerController playerController))
        {
            playerController.PuedeMoverse = true;
            // Set only when a PlayerController was found, so without a player object
            // GetGameStarted stays false.
            GameStarted = true;
        }
    }

    /// <summary>
    /// Changes which button OpenStartPanel and SetActiveStartPanelInitialButton select from now on;
    /// the current selection is left as it is.
    /// </summary>
    public void SetStartInitialButton(GameObject newInitialButton)
    {
        StartInitialButton = newInitialButton;
    }

    public bool GetGameStarted() { 
        return GameStarted; 
    }
}
