using UnityEngine;

/// <summary>
/// Opens the tracing panel and freezes the player.
/// </summary>
public class AbrirMapaInteractable : Interactable
{
    [Header("Mapa de Trazos")]
    public GameObject panelMapaTrazo;
    public GameObject mapaUI;

    // Los paneles que ocultó la pausa, para mostrarlos de nuevo al reanudar.
    private bool panelOcultoPorPausa;
    private bool mapaOcultoPorPausa;


    public override bool Interact()
    {
        // Only panelMapaTrazo is checked here, and mapaUI must also be assigned.
        if (panelMapaTrazo != null)
        {
            // Activa el panel del mapa de trazos para que el jugador pueda interactuar con él
            panelMapaTrazo.SetActive(true);
            mapaUI.SetActive(true);


            PlayerController jugador;
            if (GameObject.FindGameObjectWithTag("Player").TryGetComponent(out jugador))
            {
                // Movement stays off until a won trace in DrawLineMap turns it back on.
                jugador.PuedeMoverse = false;
                jugador.PlayAnimation("Idle_Back");
            }

            return true;
        }
        else
        {
            Debug.LogWarning("No has asignado el panel del mapa en el inspector.");
            return false;
        }
    }

    void Update()
    {
        // While the game is paused both panels are hidden every frame; on unpause, those that the
        // pause hid show again.
        if (Pausa.Instance != null && Pausa.Instance.IsPaused)
        {
            // Desactiva el panel del mapa de trazos mientras el juego está en pausa
            if (panelMapaTrazo != null && panelMapaTrazo.activeSelf)
            {
                panelMapaTrazo.SetActive(false);
                panelOcultoPorPausa = true;
            }

            if(mapaUI.activeSelf)
            {
                mapaUI.SetActive(false);
                mapaOcultoPorPausa = true;
            }
        }
        else
        {
            if (panelOcultoPorPausa)
            {
                panelMapaTrazo.SetActive(true);
            }

            if (mapaOcultoPorPausa)
            {
                mapaUI.SetActive(true);
            }
            panelOcultoPorPausa = mapaOcultoPorPausa = false;
        }
    }
}
