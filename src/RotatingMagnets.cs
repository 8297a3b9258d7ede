/*
 * Spins this object around a pivot at a speed re-rolled between a minimum and maximum every 0.03
 * seconds, which gives a jittery rotation. Wrench events scale that range up while the wrench
 * flies back and down again on reposition.
 */
using UnityEngine;
using System.Collections;

public class RotatingMagnets : MonoBehaviour 
{
	[SerializeField] private Transform pivot;
	[SerializeField] private float minSpeed = 500f;
	[SerializeField] private float maxSpeed = 1000f;
	[SerializeField] private float wrenchBackScalar = 3f;
	private float speed;
	private Color[] trailColors;

	void Start()
	{
		var wrench = FindObjectOfType<Wrench>();

		wrench.OnComingBack += onWrenchFlyingBack;
		wrench.OnReposition += onWrenchReposition;

		StartCoroutine(speedChanger());
	}

	IEnumerator speedChanger()
	{
		while (true)
		{
			speed = Random.Range(minSpeed, maxSpeed);
			// Picks a new speed about 33 times per second; Update uses whichever value is current.
			yield return new WaitForSeconds(0.03f);
		}
	}

	void Update () 
	{
		transform.RotateAround(pivot.position, transform.up, speed * Time.deltaTime);
	}

	private void onWrenchFlyingBack()
	{
		// Multiplies the range, e.g. 500–1000 becomes 1500–3000 with the default scalar;
		// reposition divides it back, so the two events must alternate to keep the range stable.
		minSpeed *= wrenchBackScalar;
		maxSpeed *= wrenchBackScalar;
	}

	private void onWrenchReposition()
	{
		minSpeed /= wrenchBackScalar;
		maxSpeed /= wrenchBackScalar;
	}
}
