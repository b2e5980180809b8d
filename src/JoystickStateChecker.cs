/*
 * Holds empty Start and OnEnable hooks, so it adds no behaviour.
 */
using UnityEngine;

public class JoystickStateChecker : MonoBehaviour
{
    void Start()
    {
    }

    private void OnEnable()
    {
    }
}
