/*
 * Owns map-wide lights, cage doors and gas vents behind a single static instance. ActivateGas runs
 * a timed sequence: after 5 seconds every vent's StartGas coroutine is started on that vent unless
 * a SpectateCam exists, and 10 seconds later every cage door gets Equip. TurnOnPower sets the
 * shared light material's emission to white and enables every listed light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapManager : MonoBehaviour {

	public static MapManager instance;

	public bool powerOn;
	public Light[] lights;
	public Material lightMat;
	public Door [] cageDoors;

	public GasController [] gasVents;

	void Awake () {
		if (instance == null) {
			instance = this;
		} else {
			DestroyImmediate (gameObject);
		}
	}

	public void TurnOnPower () {
		powerOn = true;
		Color emiss = new Color (1, 1, 1);
		lightMat.SetColor ("_EmissionColor", emiss);
		for (int i = 0; i < lights.Length; i++) {
			lights [i].enabled = true;
		}
	}

	public void OpenCageDoors () {
		for (int i = 0; i < cageDoors.Length; i++) {
			cageDoors[i].Equip();
		}
	}

	public void ActivateGas () {
		StartCoroutine (ActivateGasAndDoors ());
	}

	public IEnumerator ActivateGasAndDoors () {
		yield return new WaitForSeconds (5f);
		if (FindObjectOfType<SpectateCam> () == null) {
			for (int i = 0; i < gasVents.Length; i++) {
				gasVents [i].StartCoroutine (gasVents [i].StartGas ());
			}
		}
		yield return new WaitForSeconds (10f);
		OpenCageDoors ();
	}
}
