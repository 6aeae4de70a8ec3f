/*
 * Shrinks the object toward zero scale in two coroutine phases, then destroys it. A slow phase is
 * chained into a fast finish.
 */
using UnityEngine;
using System.Collections;

public class ShrinkAndDestroy : MonoBehaviour
{
    float timer = 0.0f;
    public float slowSpeed = .1f;
    public float slowLifeTime = 2.0f;
    //debris lifetime in seconds
    public float lifetime = 0.25f;
    Vector3 startScale;
    Vector3 endScale;

    // Use this for initialization
    void OnEnable()
    {
		startScale = this.transform.localScale;
		endScale = Vector3.zero;
		StartCoroutine(SlowShrink());
	}

    IEnumerator SlowShrink()
    {
		float timer = 0.0f;
        while (timer < slowLifeTime)
        {
            timer += Time.deltaTime;
			// With the defaults, after 2 s the blend reaches 2*0.1/0.25 = 0.8.
			transform.localScale=Vector3.Lerp(startScale, endScale, timer * slowSpeed / lifetime);
            yield return null;
        }
		// Resumes at 2*0.1 = 0.2 s, and 0.2/0.25 = 0.8 continues the slow phase's scale without a
		// jump.
		StartCoroutine(Shrink(slowLifeTime * slowSpeed));
	}

	IEnumerator Shrink(float curAmount)
	{
		float timer = curAmount;
        
		while (timer < lifetime)
		{
			timer += Time.deltaTime;
			transform.localScale=Vector3.Lerp(startScale, endScale, timer / lifetime);
			yield return null;
		}
		// Destroy runs once the fraction passes 1, where Lerp clamps to zero scale.
		Destroy(gameObject);
	}
}
