/*
 * Each frame casts a ray straight down from offset units below the object, moves the shadow object
 * to the first hit, and hides it when nothing is hit.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour
{
    [SerializeField] private GameObject shadow;
    [SerializeField] private float offset;
    private RaycastHit hit;

    void Update()
    {
        if (Physics.Raycast(new Ray(transform.position - offset * Vector3.up, -Vector3.up), out hit))
        {
            shadow.SetActive(true);
            shadow.transform.position = hit.point;
        }
        else
        {
            shadow.SetActive(false);
        }
        
    }
}
