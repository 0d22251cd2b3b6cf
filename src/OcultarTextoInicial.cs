/*
 * Hides its own GameObject once tiempoDeEsperar seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class OcultarTextoInicial : MonoBehaviour
{
    [SerializeField] private float tiempoDeEsperar = 5f;

    void Start()
    {
        StartCoroutine(DesactivarDespuesDeTiempo());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a timeScale of 0 delays the hiding.
    /// </summary>
    IEnumerator DesactivarDespuesDeTiempo()
    {
        // Esperamos el tiempo configurado
        yield return new WaitForSeconds(tiempoDeEsperar);

        // Desactivamos el elemento
        gameObject.SetActive(false);
    }
}
