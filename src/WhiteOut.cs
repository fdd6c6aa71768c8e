using UnityEngine;

/// <summary>
/// A white flash over the screen: Enable turns it fully white, then it fades out.
/// </summary>
public class WhiteOut : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 0f);
	public float fadeSpeed = 1f;

	void Update()
	{
		if (color.a > 0f)
		{
			color = new Color(1f, 1f, 1f, System.Math.Max(color.a - fadeSpeed * Time.deltaTime, 0f));
		}
	}

	public void Enable()
	{
		color = new Color(1f, 1f, 1f, 1f);
	}
}
