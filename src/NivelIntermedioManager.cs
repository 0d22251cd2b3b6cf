/*
 * Holds scene-wide state for the intermediate level. It records the player's start position, owns
 * the GenerarObstaculos flag that obstacle spawners read, and switches Cinemachine cameras by
 * priority. ReiniciarNivel puts the player back at the start, restores the first camera and
 * re-enables spawning.
 */
using Unity.Cinemachine;
using UnityEngine;

public class NivelIntermedioManager : MonoBehaviour
{
    public static NivelIntermedioManager Instance { get; private set; }

    public bool GenerarObstaculos { get; set; }
    //Valores necesarios para los componenetes del script en uniy

    private GameObject jugador;
    private Vector3 posicionInicial;

    [Header("Cambio Camara")]
    [SerializeField] private CinemachineCamera CamaraInicial;
    private CinemachineCamera CamaraActual;

    void Awake()
    {
        // Each Awake overwrites Instance, so the last manager to wake is the one other scripts
        // reach.
        Instance = this;
    }

    void Start()
    {
        Inicializar();
    }

    void Inicializar()
    {
        jugador = GameObject.FindGameObjectWithTag("Player");
        posicionInicial = jugador.transform.position;

        GenerarObstaculos = true;

        CamaraActual = CamaraInicial;
    }

    public void ReiniciarNivel()
    {
        jugador.transform.position = posicionInicial;

        CambioCamara(CamaraInicial);

        GenerarObstaculos = true;
    }

    public void CambioCamara(CinemachineCamera CamaraNueva)
    {
        // Cinemachine shows the highest-priority camera, so the old camera drops to 0 and the new
        // one rises to 1; passing the current camera leaves it at 1.
        CamaraActual.Priority = 0;
        CamaraActual = CamaraNueva;
        CamaraActual.Priority = 1;
    }
}
