/*
 * Grows the pool's scale from 0.1 to just past 0.16 at 0.009 per second, which takes about 6.7
 * seconds. Fifteen seconds after start it fades the material alpha from 1 to 0 over fadeTime, then
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
 
public class OB3DBloodPoolGrow : MonoBehaviour  {

	public Renderer render;
	public float fadeTime = 3f;
	private float size = .1f;

	IEnumerator Start() {
		StartCoroutine(BloodGrow());
		yield return new WaitForSeconds(15);

		float invFadeTime = 1f / fadeTime;
		//Blood fade after time
		for(float t = 0f;t < fadeTime;t += Time.deltaTime) {
			Color bloodColor = render.material.color;
			bloodColor.a = Mathf.Lerp(1f, 0f, t * invFadeTime);
			render.material.color = bloodColor;
			yield return 0;
		}

		Destroy(gameObject);
	}
	
	IEnumerator BloodGrow()
	{
		while (size <= .16f)
		{
			size += .009f * Time.deltaTime;
			render.transform.localScale = new Vector3 (size, size, size);
			yield return 0;
		}
	}

}
