/*
 * Makes the light's intensity waver around its starting value by up to one fifth.
 */
using UnityEngine;

public class flickering : MonoBehaviour
{
	private float intensity;
	private float t = 0f;

	private void Start ()
	{
		intensity = light.intensity;
	}
	private void Update () {
		t += Time.deltaTime;
		light.intensity = intensity + Mathf.Sin(t*(1f-Mathf.Sin(t*25f))*5f)*intensity/5f;
	}
}
