using UnityEngine;

/// <summary>
/// Kangaroo legs: on the ground any move input springs it into the next hop; it walks like the
/// others only while canWalk is set (the strong-man buff). Awake and Start stay LegMovement's.
/// </summary>
public class KangarooLegMovement : LegMovement
{
	public bool canWalk;
	// upward speed of each hop
	public float hopSpeed = 8f;

	protected override void Update()
	{
		if (canWalk)
		{
			base.Update();
			return;
		}
		if (!disabled)
		{
			GetControls();
			Vector3 move = Vector3.ClampMagnitude(-main.transform.up * myInput.forwardButton + main.transform.right * myInput.rightButton, 1f) * speed;
			bool moving = move != Vector3.zero;

			// on the ground it hops off or stands still; in the air FixedUpdate steers it
			if (animal.grounded || m.climbing)
			{
				main.velocity = moving ? move + Vector3.up * hopSpeed : new Vector3(0, main.velocity.y, 0);
			}

			// both legs kick together while hopping
			MoveLegs(moving ? 1f : 0f);
		}
	}
}
