using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class GateDoor : MonoBehaviour
{

    public PhotonView phoView;
    Vector3 start;
    Vector3 end;
    bool opening;
    bool moving;
    float timer;
    public float openHeight;

    private void Awake()
    {
        phoView = GetComponent<PhotonView>();
        start = transform.position;
        // The open position is fixed once in Awake; changing openHeight or moving the gate later
        // has no effect.
        end = start + openHeight * transform.up;
    }

    [PunRPC]
    IEnumerator Move()
    {
        // Each call reverses direction. A second press mid-travel only turns the running move
        // around, so one loop steps the timer.
        opening = !opening;
        if (moving) yield break;
        moving = true;
        // A previous run exits just past 0 or 1, so clamping brings the timer back into the loop
        // range and reversal starts from the current spot.
        timer = Mathf.Clamp(timer, 0, 1);
        while (timer <= 1 && timer >= 0)
        {
            if (opening) timer += Time.deltaTime;
            else timer -= Time.deltaTime;
            // Timer 0 is the start position and 1 is the open position; travel takes about one
            // second.
            transform.position = Vector3.Lerp(start, end, timer);
            yield return new WaitForSeconds(0);
        }
        moving = false;
    }
}
