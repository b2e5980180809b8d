/*
 * Moves the object toward negative z at the shared GameController.moveSpeed times a random factor
 * from 0.6 to 2, chosen once at start, and destroys it below z -6.5.
 */
using UnityEngine;

public class EnemyBallController : MonoBehaviour
{
    float speed;
    private float destroyThreshold = -6.5f;

    void Start()
    {
        speed = Random.Range(0.6f, 2f);
    }

    void Update()
    {
        transform.position -= new Vector3( 0, 0, Time.deltaTime * GameController.moveSpeed * speed);
        if (transform.position.z < destroyThreshold)
        {
            Destroy(gameObject);
        }
    }
}
