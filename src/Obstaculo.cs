/*
 * A physics obstacle that waits until it touches something on the "Ground" layer and then slides
 * along -Z every frame. When it hits the player, it launches the player away with an upward tilt.
 * It ignores collisions with the object tagged "Pared 3" so that it can pass through that wall,
 * and Start schedules its removal.
 */
using UnityEngine;

public class Obstaculo : MonoBehaviour
{
    [Header("Valores para obstaculo")]
    [SerializeField] private float velocidad;
    [SerializeField] private float tiempoVida;
    [SerializeField] private float fuerzaEmpuje;
    /// <summary>
    /// Never reset, so once the obstacle lands it keeps moving even if it leaves the ground.
    /// </summary>
    private bool tocoSuelo;
    private Collider ColliderMuro;
    private Collider ColliderObstaculo;
    void Start()
    {
        ColliderMuro = GameObject.FindGameObjectWithTag("Pared 3")?.GetComponent<Collider>();
        ColliderObstaculo = GetComponent<Collider>();
        Physics.IgnoreCollision(ColliderObstaculo, ColliderMuro, true);
        // The obstacle is removed tiempoVida seconds after spawning, whether or not it ever
        // landed.
        Destroy(gameObject, tiempoVida);
    }

    // Update is called once per frame
    void Update()
    {
        if (tocoSuelo)
        {        
            transform.position += Vector3.back * velocidad * Time.deltaTime;
        }
    }
    void OnCollisionEnter(Collision collision)
    {      
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            tocoSuelo = true;
        }

        if(collision.gameObject.CompareTag("Player"))
        {
            PlayerController player = collision.gameObject.GetComponent<PlayerController>();
            Vector3 dir = player.transform.position - transform.position;
            // The vertical part is forced to 1 before normalizing, so the push always rises: with
            // the player 2 units along +X, dir (2,1,0) normalizes to about (0.89,0.45,0), and a
            // fuerzaEmpuje of 10 gives a launch speed of 1.8.
            dir.y = 1f;
            // The player applies this only if its hurt timer has run out, so repeated contacts
            // during one hurt window do not stack.
            player.EstablecerEmpujeDireccion(0.18f * fuerzaEmpuje, dir.normalized);
        }
    }
    void OnCollisionExit(Collision collision)
    {
        
    }
}
