/*
 * Every tiempoGeneracion seconds, spawns a random obstacle prefab at a random point inside this
 * object's BoxCollider, parented to this transform. It only spawns while
 * NivelIntermedioManager.GenerarObstaculos is true. When the player enters the collider as a
 * trigger, the shared flag is turned off; NivelIntermedioManager.ReiniciarNivel turns it back on.
 */
using System.Collections;
using UnityEngine;

public class GeneradorObstaculos : MonoBehaviour
{
    [Header("Valores para el generador de obstaculos")]
    [SerializeField] private GameObject[] prefabObstaculo;
    [SerializeField] private float tiempoGeneracion = 2f;
    private BoxCollider zonaGeneracion;
    private Transform contenedorObstaculos;
    private void Awake()
    {
        zonaGeneracion = GetComponent<BoxCollider>();
        contenedorObstaculos = GetComponent<Transform>();
    }

    void Start()
    {
        StartCoroutine(GenerarObstaculos());
    }

    IEnumerator GenerarObstaculos()
    {
        // The loop keeps waiting while the flag is false, so spawning resumes when the flag is set
        // again.
        while (true)
        {
            yield return new WaitForSeconds(tiempoGeneracion);
            if (NivelIntermedioManager.Instance.GenerarObstaculos)
            {
                Bounds bounds = zonaGeneracion.bounds;

                Vector3 randomPos = new Vector3(
                    Random.Range(bounds.min.x, bounds.max.x),
                    Random.Range(bounds.min.y, bounds.max.y),
                    Random.Range(bounds.min.z, bounds.max.z)
                );
                // The integer Random.Range excludes its upper bound, so the index runs from 0 to
                // Length-1.
                int index = Random.Range(0, prefabObstaculo.Length);

                Instantiate(prefabObstaculo[index], randomPos, Quaternion.identity, contenedorObstaculos);

            }
        }
    }
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            NivelIntermedioManager.Instance.GenerarObstaculos = false;
        }
    }
}
