/*
 * Shows indicadorVisual while the player is inside this trigger and hides it on exit; with no
 * object assigned it does nothing.
 */
using UnityEngine;

public class IndicadorInstrucciones : MonoBehaviour
{
    [Header("GameObject a mostrar/ocultar")]
    public GameObject indicadorVisual;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && indicadorVisual != null)
        {
            indicadorVisual.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && indicadorVisual != null)
        {
            indicadorVisual.SetActive(false);
        }
    }
}
