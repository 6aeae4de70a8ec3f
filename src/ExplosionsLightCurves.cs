/*
 * Drives the attached Light's intensity from LightCurve, restarting from OnEnable's time on each
 * enable.
 */
using UnityEngine;

public class ExplosionsLightCurves : MonoBehaviour
{
	public AnimationCurve LightCurve = AnimationCurve.EaseInOut(0,0,1,1);
	public float GraphTimeMultiplier = 1;
	public float GraphIntensityMultiplier = 1;

	private bool canUpdate;
	private float startTime;
	private Light lightSource;

	private void Awake()
	{
		lightSource = GetComponent<Light>();
		lightSource.intensity = LightCurve.Evaluate(0);
	}

	private void OnEnable()
	{
		startTime = Time.time;
		canUpdate = true;
	}

	private void Update () 
	{
		var curveTime = Time.time - startTime;

		if (canUpdate)
		{
			// The curve's time axis is stretched by GraphTimeMultiplier: with 2, one second in
			// evaluates the curve at 0.5, and the result is scaled by GraphIntensityMultiplier.
			var curveValue = LightCurve.Evaluate(curveTime/GraphTimeMultiplier) * GraphIntensityMultiplier;

			lightSource.intensity = curveValue;
		}

		// Once the stretched curve has run its length, updates stop and the last intensity stays.
		if (curveTime >= GraphTimeMultiplier)
		{
			canUpdate = false;
		}
	}
}
