/*
 * Holding this item runs a coroutine that spawns spray objects around a muzzle until a networked
 * stop arrives. Use calls start it only while no spray is running, and StopSpray ends the loop on
 * every client.
 */
using UnityEngine;
using System.Collections;

public class Sprayer : Item
{
	public GameObject sprayObj;
	public Transform shootPos;
	bool spraying;
	public AudioSource sprayAud;
	public float sprayIteration = 0.05f;

	public override void UseItemRight(Vector3 dir)
	{
		// The spraying flag keeps repeated use from starting a second loop.
		if (!spraying) {
			myHuman.ArmUp(true);

			if (onUseSound) {
				onUseSound.Play();
			}

			StartCoroutine(Spray());
		}
	}

	public override void UseItemLeft(Vector3 dir)
	{
		if (!spraying) {
			myHuman.ArmUp(false);

			if (onUseSound) {
				onUseSound.Play();
			}

			StartCoroutine(Spray());
		}
	}

	public override void UseHead(Vector3 dir)
	{
		if (!spraying) {
			// A head use does not raise an arm.
			StartCoroutine(Spray());
		}
	}
	IEnumerator Spray()
	{
		spraying = true;
		float timer = 0;
		while (spraying) {
			if (!sprayAud.isPlaying) {
				sprayAud.Play();
			}

			// Releasing the button of the holding hand on the holder's client stops spraying on
			// every client through an RPC. The loop exits once StopSpray has run.
			if (myHuman.phoView.isMine && (myHuman.myInput.mouseLeftUp && !isRight || myHuman.myInput.mouseRightUp && isRight)) {
				phoView.RPC("StopSpray", PhotonTargets.All, new object[] { });
			}

			timer += Time.deltaTime;
			// The timer resets after each spawn, so at 0.05 s there is at most one spawn per
			// frame.
			if (timer > sprayIteration) {
				timer = 0;
				float dTheta = Random.value * 2 * Mathf.PI;
				float dPhi = Random.value * 2 * Mathf.PI;

				// Each spawn is offset within ±1 unit along the muzzle's right and up axes, using
				// independent random angles.
				var newSpray = (GameObject)Instantiate(sprayObj, shootPos.position + Mathf.Cos(dTheta) * shootPos.transform.right + Mathf.Sin(dPhi) * shootPos.transform.up, Quaternion.LookRotation(shootPos.transform.forward));
				var newTrigger = newSpray.GetComponent<Trigger>();
				var newSticky = newSpray.GetComponent<Sticky>();
				// Only the owning client marks the spawned trigger with attacker, mine and team.
				if (myHuman.phoView.isMine) {
					newTrigger.attacker = newSpray;
					newTrigger.mine = true;
					newTrigger.team = team;
				}
				// This stops the spray from sticking to the sprayer itself.
				newSticky.toAvoid = this.gameObject;
			}
			yield return null;
		}
		// After the loop, the hand that was used is lowered and its cooldown flag is cleared.
		if (isRight) {
			myHuman.ArmDown(true);
			myHuman.cooldown[myHuman.BASIC2] = false;
		} else {
			myHuman.ArmDown(false);
			myHuman.cooldown[myHuman.BASIC] = false;
		}
	}

	[PunRPC]
	public void StopSpray()
	{
		if (sprayAud.isPlaying) {
			sprayAud.Stop();
		}
		spraying = false;
	}

	public override void BasicDrop()
	{
		// Spraying is stopped before the base drop, so the loop ends and lowers the arm.
		StopSpray();
		base.BasicDrop();
	}

	public override void Drop(Vector3 dir)
	{
		StopSpray();
		base.Drop(dir);
	}

}
