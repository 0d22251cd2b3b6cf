using UnityEngine;

/// <summary>
/// Base class for objects the player can use. Entering the trigger registers this object with
/// PlayerInteract, and leaving clears it. Interact returns whether the use happened.
/// </summary>
public abstract class Interactable : MonoBehaviour
{
    [Multiline]
    public string Msg;

	public virtual bool Interact()
    {

        /* Este método puede ser sobreescrito en las subclases para definir acciones específicas
         * que se ejecutarán cuando el jugador interactúe con este objeto. */

        return false;
	}

	private void OnTriggerEnter(Collider other)
	{
        // Esta verificación podría no ser necesaria en la mayoría de los casos
		if (other.CompareTag("Player") && other.TryGetComponent(out PlayerInteract playerInteract))
        {
            playerInteract.SetInteractable(this);
        }
	}

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && other.TryGetComponent(out PlayerInteract playerInteract))
        {
            // Clears the registration only while it is still this object's.
            playerInteract.ClearInteractable(this);
        }
    }
}
