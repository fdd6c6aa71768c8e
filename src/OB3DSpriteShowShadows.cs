using UnityEngine;

public class OB3DSpriteShowShadows : MonoBehaviour {
	public Renderer renderer;

	// Use this for initialization
	void Awake () {
		// "renderer" must be assigned in the Inspector before Awake runs.
		renderer.receiveShadows = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
