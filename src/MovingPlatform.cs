/*
 * Parents the player to this platform on trigger entry so the player moves with it.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.transform.SetParent(transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Unparents only if the player is still this platform's child, so a player who has
        // meanwhile joined another platform stays attached to it.
        if (other.CompareTag("Player") && other.transform.parent == this.transform)
        {
            other.transform.SetParent(null);
        }
    }
}
