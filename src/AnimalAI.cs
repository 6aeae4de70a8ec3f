using UnityEngine;

/// <summary>
/// Drives an alpha that no player controls: it stays at its spawn with its squad around it and
/// now and then plays an idle animation. Animal turns it off when a player takes control.
/// </summary>
public class AnimalAI : MonoBehaviour
{
	// what spectators read instead of a player's name
	public string aiPhrase = "a wild animal";
	// seconds between idle animations (up to twice as long)
	public float idleTime = 8f;
	float timer;
	Animal animal;

	void Start()
	{
		animal = GetComponent<Animal>();
		timer = Random.Range(idleTime * .5f, idleTime);
		// the owner (the master for a map alpha) brings its squad
		if (animal.phoView.isMine)
		{
			animal.SpawnSquad();
		}
	}

	void Update()
	{
		// only the owner decides; the others replay the RPCs
		if (animal.dead || !animal.phoView.isMine)
		{
			return;
		}
		// the squad gathers around its alpha
		animal.MoveSquad(0f);

		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			timer = Random.Range(idleTime, idleTime * 2f);
			if (!animal.casting && !animal.animating)
			{
				animal.phoView.RPC("RandomAnimation", PhotonTargets.All);
			}
			// and one baby too
			if (animal.mySquad.Count > 0)
			{
				animal.mySquad[Random.Range(0, animal.mySquad.Count)].phoView.RPC("RandomAnimation", PhotonTargets.All);
			}
		}
	}
}
