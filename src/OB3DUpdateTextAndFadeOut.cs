using UnityEngine;
using UnityEngine.UI;

public class OB3DUpdateTextAndFadeOut : MonoBehaviour
{
	
	public Text text;
	public float fade;
	
	// Use this for initialization
	void Start ()
	{
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(fade>0){
			fade -=.23f*Time.deltaTime;
			text.color = new Color(text.color.r, text.color.g, text.color.b, fade);
		}
	}

	public void Refresh(string newText){
		// Starts at 75% opacity; losing 0.23 per second, it vanishes after about 3.3 seconds.
		fade = .75f;
		text.text = newText;	
	}
}
