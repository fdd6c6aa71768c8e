using UnityEngine;

/// <summary>
/// A short light flash, such as the spark of a bullet impact: Play moves the light to the point
/// and lights it for duration seconds.
/// </summary>
public class LightTimer : MonoBehaviour
{
	public float duration = 0.1f;
	Light flash;
	float timer = 0f;

	void Awake()
	{
		flash = GetComponentInChildren<Light>(true);
		flash.enabled = false;
	}

	void Update()
	{
		if (timer <= 0f)
		{
			return;
		}
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			flash.enabled = false;
		}
	}

	public void Play(Vector3 position)
	{
		flash.transform.position = position;
		flash.enabled = true;
		timer = duration;
	}
}
