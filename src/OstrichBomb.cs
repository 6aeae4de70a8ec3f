/*
 * A bomb whose fuse starts on its first qualifying collision. While the fuse burns, its material
 * lerps toward red, and after explodeTime seconds it spawns a trigger and an effect at its
 * position, then destroys itself. The team and mine values set by the spawner are passed to the
 * trigger.
 */
using UnityEngine;

public class OstrichBomb : MonoBehaviour {
	public GameObject trigger;
	public float explodeTime = 1.0f;
	public GameObject effect;
	public Material red;
	[HideInInspector]
	public int team;
	private float timer;
	Rigidbody rb;
	bool exploded = false;
	bool startTimer = false;
	public bool mine;
	public bool alwaysExplode;
	Material start;
	MeshRenderer mesh;

	void Start(){
		rb = GetComponent<Rigidbody> ();
		mesh = GetComponent<MeshRenderer> ();
		start = mesh.material;
	}

	// Update is called once per frame
	void Update () {
		if(startTimer){
			timer += Time.deltaTime;
			// The lerp factor is the elapsed fuse time, so the colour reaches full red after 1 s,
			// which matches the default explodeTime.
			mesh.material.Lerp(start, red, timer);
		}
		if (timer >= explodeTime && !exploded) {
			Explode ();	
		}
	}

	void OnCollisionEnter(Collision other){
		// Hitting a Character on the same team does not start the fuse; hitting anything that is
		// not a Character does.
		if (!startTimer) {
			if (other.transform.root.GetComponent<Character>() && !exploded){
				if (other.transform.root.GetComponent<Character> ().team != team) {
					startTimer = true;
				}
			} else {
				startTimer = true;
			}
		}
	}

	void Explode(){
		// The exploded flag ensures only one trigger and one effect are spawned.
		if (!exploded) {
			exploded = true;
			GameObject newTrigger = (GameObject)Instantiate (trigger, transform.position, transform.rotation);
			GameObject newEffect = (GameObject)Instantiate (effect, transform.position, transform.rotation);
			Trigger script = newTrigger.GetComponent<Trigger> ();
			script.team = team;
			script.mine = mine;
			script.attacker = gameObject;
			Destroy (gameObject);
		}
	}
}
