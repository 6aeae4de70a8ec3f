using UnityEngine;

public class RigidbodyVelocityClamp : MonoBehaviour
{
    Rigidbody rb;
    public bool debug;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // Caps speed at 100 and spin at 7 radians per second every physics step.
        rb.velocity = Vector3.ClampMagnitude(rb.velocity, 100);

         rb.angularVelocity = Vector3.ClampMagnitude(rb.angularVelocity, 7);
    }
}
