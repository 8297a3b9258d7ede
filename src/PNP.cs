using UnityEngine;

public class PNP : MonoBehaviour {
	private Renderer graphics;
	
	// Use this for initialization
	void Start () {
		graphics = this.GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// Scrolls 0.3 U and 0.15 V per second, independent of frame rate.
		this.graphics.material.mainTextureOffset += new Vector2(0.3f, 0.15f) * Time.deltaTime;
	}

}
