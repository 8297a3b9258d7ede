/*
 * Replaces global Physics.gravity on Awake; default is 1.5 times Earth's.
 */
using UnityEngine;

public class PhysicsManager : MonoBehaviour
{
    [SerializeField] private Vector3 gravity = new Vector3(0f, -9.81f * 1.5f, 0f);

	private void Awake()
    {
        Physics.gravity = gravity;
	}
}
