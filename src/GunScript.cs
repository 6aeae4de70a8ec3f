using UnityEngine;
using System.Collections;

/// <summary>
/// Shot effects of a gun, played on every client by Gun.ShootBullet.
/// </summary>
public class GunScript : MonoBehaviour
{
	// Muzzle flash shown for flashTime on each shot
	public GameObject muzzleFlash;
	public float flashTime = 0.1f;

	public IEnumerator Shoot()
	{
		if (muzzleFlash)
			muzzleFlash.SetActive(true);
		yield return new WaitForSeconds(flashTime);
		if (muzzleFlash)
			muzzleFlash.SetActive(false);
	}
}
