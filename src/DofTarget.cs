using UnityEngine;

/// <summary>
/// Moves this object to whatever the camera looks at, so it can serve as a focus target.
/// </summary>
public class DofTarget : MonoBehaviour
{
    public Transform cam;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(cam.position, cam.forward, out hit))
        {
            transform.position = hit.point;
        }
        else
        {
            // On a miss, the target sits 10 units in front of the camera.
            transform.position = cam.transform.position + cam.transform.forward * 10;
        }
    }
}
