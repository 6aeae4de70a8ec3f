using UnityEngine;

/// <summary>
/// Projectile spawned by Gun.ShootBullet on every client. It flies straight along the facing it
/// was spawned with; its Trigger does the damage. On hitting something solid the owner's copy
/// sends the gun's hit effect and every copy is removed.
/// </summary>
public class Bullet : MonoBehaviour
{
	public Gun myGun;
	public float speed = 50f;
	public float lifeTime = 3f;
	// Taken at start, because the Trigger resets the rotation while it scales
	Vector3 dir;
	bool hit;

	void Start()
	{
		dir = transform.forward;
		Destroy(gameObject, lifeTime);
	}

	void Update()
	{
		transform.position += dir * speed * Time.deltaTime;
	}

	void OnTriggerEnter(Collider other)
	{
		// Other triggers and the shooter with his gun are passed through
		if (hit || other.isTrigger || other.transform.root == myGun.transform.root)
			return;
		hit = true;
		if (GetComponent<Trigger>().mine)
		{
			// A gun with an explosion blows up where it hits, others show a hit spark
			if (myGun.explosion)
				myGun.phoView.RPC("BulletEffect", PhotonTargets.All, transform.position, Quaternion.LookRotation(-dir));
			else if (myGun.hitEffect)
				myGun.phoView.RPC("ShowHit", PhotonTargets.All, transform.position, Quaternion.LookRotation(-dir));
		}
		Destroy(gameObject);
	}
}
