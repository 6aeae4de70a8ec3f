/*
 * A networked gun item. A right, left or head use starts a delayed shot on the owning client. That
 * shot is then sent to every client as either a ShootBullet or a NoBullet RPC. The shooting flag
 * blocks new shots until the delay ends or StopShooting clears it. With a bullet prefab each
 * client spawns its own projectile. Without one, the owner raycasts, applies the damage and
 * broadcasts a line trail.
 */
using UnityEngine;
using System.Collections;

public class Gun : Item {
    public int damage = 5;
    public int ammoCount;
    public float shootCool = 0.5f;
    public Transform shootPos;
    public GameObject bullet;
    public GameObject ammoCosmetic;
    public GunScript gunEffects;
    public GameObject hitEffect;
    public GameObject bulletPath;
    public Transform trailStart;
    public AudioSource emptyClip;
    /// <summary>
    /// Set while a Shoot coroutine waits; the three use methods ignore input while it is true.
    /// </summary>
    bool shooting = false;
    public GameObject explosion;
    public override void UseItemRight(Vector3 dir)
    {
        if (!shooting)
        {
            // The arm animation plays on every client that calls this, but only the owner starts
            // Shoot, so the RPCs are sent once.
            StartCoroutine(myHuman.GunShot(true));
            if (myHuman.phoView.isMine)
            StartCoroutine(Shoot(dir));
        }
    }

    public override void UseItemLeft(Vector3 dir)
    {
        if (!shooting)
        {
            StartCoroutine(myHuman.GunShot(false));
            if (myHuman.phoView.isMine)
            StartCoroutine(Shoot(dir));
        }
    }

    /// <summary>
    /// A head use plays no arm animation; it only fires.
    /// </summary>
    public override void UseHead(Vector3 dir)
    {
        if (!shooting)
        {
            if (myHuman.phoView.isMine)
            StartCoroutine(Shoot(dir));
        }
    }

    /// <summary>
    /// It waits half a second before firing, and the direction sent to everyone is the owner's
    /// camera forward vector.
    /// </summary>
    IEnumerator Shoot(Vector3 dir)
    {
        shooting = true;
        yield return new WaitForSeconds(0.5f);
        // Ammo is checked on the owner's count, which every client lowers in step through
        // ShootBullet.
        if (ammoCount > 0) 
            phoView.RPC("ShootBullet", PhotonTargets.All, myHuman.cam.transform.forward);
        else
            phoView.RPC("NoBullet", PhotonTargets.All);
        shooting = false;
    }

    /// <summary>
    /// Clears the flag, then lowers the arm and frees the cooldown slot for this gun's side: BASIC2
    /// when isRight, otherwise BASIC.
    /// </summary>
    [PunRPC]
    public void StopShooting()
    {
        shooting = false;
        if (!isRight)
        {
            myHuman.ArmDown(false);
            myHuman.cooldown[myHuman.BASIC] = false;
        }
        else
        {
            myHuman.ArmDown(true);
            myHuman.cooldown[myHuman.BASIC2] = false;
        }
    }

    [PunRPC]
    public void ShowHit(Vector3 pos, Quaternion rot)
    {
        Instantiate(hitEffect, pos, rot);
    }

    [PunRPC]
    public void NoBullet()
    {
        emptyClip.Play();
    }

    [PunRPC]
    public void ShootBullet(Vector3 dir)
    {
        onUseSound.Play();
        gunEffects.StartCoroutine(gunEffects.Shoot());
        // With a bullet prefab each client spawns its own projectile; only the owner's copy is
        // flagged mine.
        if (bullet)
        {
            ammoCount--;
            GameObject b = (GameObject)Instantiate(bullet, shootPos.position, Quaternion.LookRotation(dir));
            b.GetComponent<Bullet>().myGun = this;
            Trigger targetBullet = b.GetComponent<Trigger>();
            // The projectile's Trigger takes the gun's team, and the projectile object itself is
            // set as attacker.
            targetBullet.attacker = b;
            targetBullet.team = team;
            if (myHuman.phoView.isMine)
                targetBullet.mine = true;
            // The ammo cosmetic is hidden when the shot that empties the gun goes off.
            if (ammoCount == 0 && ammoCosmetic)
                ammoCosmetic.SetActive(false);
        }
        else
        {
            ammoCount--;
            // Hitscan runs on the owner alone, so damage to a hit Character's root is applied
            // once.
            if (myHuman.phoView.isMine)
            {
                RaycastHit hit;
                if (Physics.Raycast(shootPos.position, dir, out hit, 1000))
                {
                    if (hit.collider.tag == "Character"){
                        Character target = hit.collider.transform.root.GetComponent<Character>();
                        target.LoseLimb(hit.point, damage);
                    } phoView.RPC("SpawnBulletPath", PhotonTargets.All, hit.point);
                }
                else phoView.RPC("SpawnBulletPath", PhotonTargets.All, trailStart.position + dir * 1000);
            }
        }
    }

    [PunRPC]
    public void SpawnBulletPath(Vector3 end)
    {
        // Both line points are set on each client, starting from that client's own copy of
        // trailStart.
        GameObject a = (GameObject)Instantiate(bulletPath);
        a.GetComponent<LineRenderer>().SetPosition(0, trailStart.position);
        a.GetComponent<LineRenderer>().SetPosition(1, end);
    }

    [PunRPC]
    public void BulletEffect(Vector3 pos, Quaternion rot)
    {
        // Spawns the explosion prefab; as with bullets, only the owner's copy is flagged mine.
        GameObject b = (GameObject)Instantiate(explosion, pos, rot);
        Trigger targetBullet = b.GetComponent<Trigger>();
        targetBullet.attacker = b;
        if (myHuman.phoView.isMine)
            targetBullet.mine = true;
    }
}
