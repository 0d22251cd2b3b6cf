/*
 * Drives the boss level. At Start it freezes the boss and entrance animators and finds the player.
 * StartBossFight, called by BossTrigger, sets the animators running, marks the boss active, moves
 * the camera confiner to the arena, shows the boss UI, starts the intro music and moves the
 * respawn point. StopBossFight hides the boss UI and enables the finish trigger, whose interaction
 * calls FinishGame to show the win screen. Other scripts reach the manager through the static
 * Instance.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class BossLevelManager : MonoBehaviour
{
    // get set instance
    public static BossLevelManager Instance { get; private set; }

    [SerializeField] Animator Boss;
    [SerializeField] Animator Entrance;

    public PlayerController Player;

    [Header("Interactables")]
    [SerializeField] GameObject FinishTrigger;

    [Header("UI")]
    [SerializeField] GameObject BossUI;
    [SerializeField] GameObject WinUI;
    [SerializeField] GameObject WinUIInitialButton;

    [Header("Camera")]
    [SerializeField] CinemachineCamera cinemachine;

    [Header("Camera Zones")]
    [SerializeField] Collider CameraZoneBoss;

    [Header("Sounds")]
    [SerializeField] AudioClip WinSound;

    [Header("Music")]
    [SerializeField] AudioClip BossMusicIntro;
    [SerializeField] AudioClip BossMusic;

    private void Awake()
    {
        // The first instance wins; a later one leaves Instance unchanged but stays in the scene.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        // Clears Instance only if it points to this object, so destroying a duplicate never unsets
        // the live one.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        // Speed 0 holds both animators on their first frame until the fight starts.
        Boss.speed = 0;
        Entrance.speed = 0;
    }

    public void StartBossFight()
    {
        Boss.speed = 1;
        Boss.GetComponent<BossController>().BossActive = true;

        Entrance.speed = 1;

        // change confiner bounds
        cinemachine.GetComponent<CinemachineConfiner3D>().BoundingVolume = CameraZoneBoss;

        BossUI.SetActive(true);

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayAudio(BossMusicIntro, true);
        }

        // Only x and z are zeroed and y is kept, so DeathZone returns the player to x=0, z=0 at
        // the previous respawn height.
        Player.playerRespawnPoint.x = 0f;
        Player.playerRespawnPoint.z = 0f;
    }

    public void StopBossFight()
    {
        BossUI.SetActive(false);

        FinishTrigger.SetActive(true);
    }

    public void FinishGame()
    {
        WinUI.SetActive(true);

        // Selecting the first win button lets keyboard or gamepad navigation work at once.
        EventSystem.current.SetSelectedGameObject(WinUIInitialButton);

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySoundFXClip(WinSound, transform.position, 1f);
        }
    }

    public void PlayBossMusic()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayAudio(BossMusic, true);
        }
    }

    public void GoToMenu()
    {
        if (SceneLoader.Instance != null)
        {
            SceneLoader.Instance.LoadSceneWithTransition("StartLevel");
        }
    }
}
