/*
 * Scrolls the object toward negative z at GameController.moveSpeed times speed units per second,
 * and destroys it once z falls below -10.
 */
using UnityEngine;

public class GlobalObjectMover : MonoBehaviour
{
    [Range(1.5f, 2.5f)]
    public float speed=2f;

    private float destroyThreshold = -10f;

    void Update()
    {
        transform.position -= new Vector3( 0, 0, Time.deltaTime * GameController.moveSpeed * speed);
        if (transform.position.z < destroyThreshold)
        {
            Destroy(gameObject);
        }
    }
}
