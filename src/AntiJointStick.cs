using UnityEngine;

public class AntiJointStick : MonoBehaviour
{
 Rigidbody rb;
    public float maxDistance = 5;
    public bool clampDistance;
    public float maxVelocity = 100;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if(clampDistance){
            // Keeps the body within maxDistance of its parent's origin. For example, (6,8,0) with
            // a limit of 5 becomes (3,4,0).
            transform.localPosition = Vector3.ClampMagnitude(transform.localPosition, maxDistance);

        }
    }

    void FixedUpdate(){
         if(rb.velocity.magnitude > maxVelocity){
            rb.velocity = Vector3.ClampMagnitude(rb.velocity, maxVelocity);

        }
    }
}
