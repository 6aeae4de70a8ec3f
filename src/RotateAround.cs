using UnityEngine;

public class RotateAround : MonoBehaviour {
  public Transform Target;
  protected Vector3 m_TargetPosition;
  public float Speed =1f;
  


	// Use this for initialization
	void Start () {
    // The target position is read once, so later moves of Target are ignored.
    m_TargetPosition = Target.position;
	}
	
	// Update is called once per frame
	void Update () {
    // Speed is in degrees per second around world up.
    transform.RotateAround(m_TargetPosition, Vector3.up, Time.deltaTime * Speed);
 	}
}
