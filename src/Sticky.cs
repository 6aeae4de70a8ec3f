/*
 * Fixes the object where it first touches a trigger collider, then swaps which behaviours are
 * active. Colliders and behaviours are disabled at once, and the ones to enable wait until frame
 * end.
 */
using UnityEngine;
using System.Collections;

public class Sticky : MonoBehaviour
{
    public Collider[] colsToDis;
	public GameObject toAvoid;
    public MonoBehaviour[] otherDisables;
    public MonoBehaviour[] enables;
    bool stuck = false;

    private void OnTriggerEnter(Collider other)
    {
        // The stuck flag makes this run only once, and contact with toAvoid is ignored.
        if (!stuck && toAvoid!=other.gameObject)
        {
            stuck = true;
            // The object is parented only to rigidbody targets, so it moves with them.
            if (other.GetComponent<Rigidbody>())
                transform.parent = other.gameObject.transform;
            // This requires a Rigidbody on this object, and it freezes the object.
            GetComponent<Rigidbody>().isKinematic = true;
            for (int i = 0; i < colsToDis.Length; i++)
            {
                colsToDis[i].enabled = false;
            }
            for (int i = 0; i < otherDisables.Length; i++)
            {
                otherDisables[i].enabled = false;
            }
            StartCoroutine(WaitToEnable());
        }
    }
    IEnumerator WaitToEnable()
    {
        // The listed behaviours are enabled at frame end, after the disables.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < enables.Length; i++)
        {
            enables[i].enabled = true;
        }
    }
}
