using UnityEngine;

/// <summary>
/// Each LateUpdate, copies the rotation of the first Camera found at Start, so the object always
/// faces the same way as that camera.
/// </summary>
public class LockRotation : MonoBehaviour
{
    private Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        cam = FindObjectOfType<Camera>();
    }

    void LateUpdate()
    {
        transform.rotation = cam.transform.rotation;
    }
}
