/*
 * Collider that returns the player to PlayerController.playerRespawnPoint and calls Hurt whenever
 * the player touches it.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    private PlayerController Player;
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();        
    }
    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            RespawnPlayer();

        }   
    }
    /// <summary>
    /// Also fires on every physics step of continued contact, so each step spent touching calls
    /// Hurt again.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            RespawnPlayer();

        }
    }
    void RespawnPlayer()
    {
        Player.transform.position = Player.playerRespawnPoint;
        Player.Hurt();
        Debug.Log("Respawn");
    }
}
