using UnityEngine;

/// <summary>
/// Kangaroo legs: LegMovement's, with the canWalk flag the kangaroo sets while it is strong.
/// </summary>
public class KangarooLegMovement : LegMovement
{
	public bool canWalk;
}
