/*
 * Each physics step pins this object's local position to its parent's origin, or, with useStart,
 * eases it back toward the local position captured in Start.
 */
using UnityEngine;

public class JointPosLock : MonoBehaviour {
	
	Rigidbody rb;
    public bool useStart;
	Vector3 startPos;

    void Start() {
        rb = GetComponent<Rigidbody>();
        if (useStart)
        {
            startPos = transform.localPosition;
        }
	}

    void FixedUpdate()
    {
        if (!useStart)
        {
            transform.localPosition = Vector3.zero;
        }
        else
        {
            // At a 0.02 s step the factor is 0.05, closing 5% of the remaining gap each step.
            transform.localPosition = Vector3.Lerp(transform.localPosition, startPos, 2.5f * Time.deltaTime);
        }
    }
    void LateUpdate()
    {
        
    }
}
