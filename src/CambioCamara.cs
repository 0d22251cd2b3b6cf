/*
 * Trigger volume that, when the player enters, asks NivelIntermedioManager to make its assigned
 * Cinemachine camera the active one.
 */
using Unity.Cinemachine;
using UnityEngine;

public class CambioCamara : MonoBehaviour
{
    [Header("Camara")]
    [SerializeField] private CinemachineCamera cinemachineCamera;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            NivelIntermedioManager.Instance.CambioCamara(cinemachineCamera);
        }
    }
}
