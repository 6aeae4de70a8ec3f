/*
 * Spins a wheel body around its local X axis with the arrow keys and reports the spin to a
 * renderer's motion shader. Each frame, Update adds torque while a key is held, then turns the X
 * angular velocity into a clamped amount.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer; // We will set the shaderproperty responsible for motion vectors.

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the spin cap to 100 rad/s, which is the same 100 that Update divides by.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(
                new Vector3(-1f * acceleration, 0.0f, 0.0f), ForceMode.Acceleration
            );
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(
                new Vector3(1f * acceleration, 0.0f, 0.0f), ForceMode.Acceleration
            );
        }

        // The X rate is negated and scaled so the cap maps to ±1. For example, -20 rad/s gives
        // 0.2.
        var angularMotion = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            // Anything above 0.25 in size is clamped, so 0.2 passes unchanged and 0.5 is sent as
            // 0.25.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(angularMotion, -0.25f, 0.25f));
        }
    }

}
