/*
 * Base for fixed objects that players use. While a collider tagged Character is inside its
 * trigger, the Human at that collider's root holds it as its current interactable. Interact,
 * callable as an RPC, performs the action.
 */
using UnityEngine;

public abstract class Interactable : MonoBehaviour
{
    [PunRPC]
    public virtual void Interact()
    {
        Debug.Log("No interaction present");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Character")
        {
            Human human = other.transform.root.GetComponent<Human>();
            if (human)
            {
                human.SetInteractable(gameObject);
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Character")
        {
            Human human = other.transform.root.GetComponent<Human>();
            if (human)
            {
                human.RemoveInteractable(gameObject);
            }
        }
    }
}
