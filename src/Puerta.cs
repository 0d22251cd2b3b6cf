/*
 * A door Interactable that either advances to the next level or restarts the current one. A
 * correct door locks player movement and asks SceneLoader for a transition to the scene given by
 * GetNextScene. Its flag makes later presses return false while the transition runs. A wrong door
 * calls NivelIntermedioManager.ReiniciarNivel and leaves the flag unset, so it can be used again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Puerta : Interactable
{
    [Header("Puerta correcta o incorrecta")]
    [SerializeField] private bool EsCorrecta;

    private bool haciendoTransicion;

    private PlayerController playerController;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Found by the "Player" tag, so a player must exist when the door starts.
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public override bool Interact()
    {
        if(!haciendoTransicion)
        {            
            if (EsCorrecta)
            {
                haciendoTransicion = true;
                // Movement is locked even if no SceneLoader exists to load the next scene.
                playerController.PuedeMoverse = false;
                if (SceneLoader.Instance != null)
                {
                    SceneLoader.Instance.LoadSceneWithTransition(GetNextScene());
                }
            }
            else
            {
                NivelIntermedioManager.Instance.ReiniciarNivel();
            }
            
            return true; //Deja de interactuar = devuelve true
        }
        return false;
    }

    /// <summary>
    /// Maps the active scene name to the following level; any name not listed, including
    /// "BossLevel", leads to "StartLevel".
    /// </summary>
    public string GetNextScene()
    {
        switch (SceneManager.GetActiveScene().name)
        {
            default:
                return "StartLevel";
            case "LevelIntermedio1":
                return "LevelIntermedio2";
            case "LevelIntermedio2":
                return "LevelIntermedio3";
            case "LevelIntermedio3":
                return "BossLevel";
        }
    }
}
