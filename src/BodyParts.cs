using UnityEngine;

/// <summary>
/// The ragdoll Rigidbodies that the pose animations of an animal or a squad member move.
/// </summary>
[System.Serializable]
public class BodyParts
{
	public Rigidbody rHand;
	public Rigidbody lHand;
	public Rigidbody rFoot;
	public Rigidbody lFoot;
	public Rigidbody rHip;
	public Rigidbody lHip;
	public Rigidbody rForearm;
	public Rigidbody lForearm;
	public Rigidbody chest;
	public Rigidbody neck;
}
