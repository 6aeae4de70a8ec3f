/*
 * Drops a bear trap from the hand that holds this item, or from the head. The arm swings and the
 * owning client spawns a networked trap. Every client then drops and destroys the held item. Using
 * it from the other hand punches with that hand instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BearTrap_Item : Item
{
    public GameObject bearTrapSet;

    public override void UseItemRight(Vector3 dir)
    {
        if (isRight)
        {
            onUseSound.Play();
            StartCoroutine(dropTrap(dir));
        }
        else
        {
            myHuman.PunchRight(myHuman.basicTrigger);
        }
    }

    public override void UseItemLeft(Vector3 dir)
    {
        if (!isRight)
        {
            onUseSound.Play();
            StartCoroutine(dropTrap(dir));
        }
        else
        {
            myHuman.PunchLeft(myHuman.basicTrigger);
        }
    }

    /// <summary>
    /// The swing angle grows with timer. At a 0.02 s fixed step the loop runs about 25 times, and
    /// the last step turns the arm about 0.48 × 55 ≈ 26 degrees.
    /// </summary>
    IEnumerator dropTrap(Vector3 dir)
    {
        Rigidbody rArm;
        if (isRight)
        {
            rArm = myHuman.rightArm.GetComponent<Rigidbody>();
        }
        else
        {
            rArm = myHuman.leftArm.GetComponent<Rigidbody>();
        }
        float timer = 0;
        while (timer < .5f)
        {
            yield return new WaitForFixedUpdate();
            rArm.transform.RotateAround(rArm.transform.position, rArm.transform.forward, timer * 55);
            timer += Time.deltaTime;
        }
        yield return new WaitForSeconds(.1f);//Time before item+trigger exist
        if (myHuman.phoView.isMine)
        {
            // Only the owner spawns the trap, so it exists once on the network. It starts one unit
            // below the item along the body's up axis and is thrown along dir.
            GameObject gO = PhotonNetwork.Instantiate("Items/" + bearTrapSet.name, transform.position - myHuman.body.main.transform.up, bearTrapSet.transform.rotation, 0);
            gO.GetComponent<Rigidbody>().AddForce(dir * 10 + Vector3.up * 3, ForceMode.Impulse);
            gO.GetComponent<BearTrap>().isMine = true;
        }
        BasicDrop();
        Destroy(gameObject);
    }

    public override void UseHead(Vector3 dir)
    {
        StartCoroutine(dropTrap(dir));
    }
}
