using UnityEngine;

public class Move : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // One unit per second along its own forward; scaled time, so it stops when paused.
        transform.position = transform.position + transform.forward*1*Time.deltaTime;
	}
}
