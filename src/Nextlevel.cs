/*
 * Loads LevelIntermedio1 directly, without SceneLoader's transition, when an object tagged Player
 * enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Nextlevel : MonoBehaviour
    
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            SceneManager.LoadScene("LevelIntermedio1");
        }
    }
}
