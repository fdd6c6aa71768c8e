using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The full-screen fade. A scene starts black and fades in (sceneStarting); LoadScene and ExitGame
/// fade to black first, then load the scene or quit. A fadeOutSpeed of 0 or less goes black at once.
/// </summary>
public class Fader : MonoBehaviour
{
	/// <summary>
	/// The overlay's colour (Unity's GUITexture no longer exists, so the colour is held here).
	/// </summary>
	public class Overlay
	{
		public Color color = new Color(0f, 0f, 0f, 1f);
	}

	public Overlay guiTexture = new Overlay();
	public float fadeInSpeed = 1.5f;
	public float fadeOutSpeed = 1.5f;
	public bool sceneStarting = true;
	public string sceneToLoad = string.Empty;
	bool quitting = false;

	void Update()
	{
		if (sceneStarting)
		{
			FadeTo(0f, fadeInSpeed);
			sceneStarting = guiTexture.color.a > 0f;
		}
		else if (quitting || sceneToLoad != string.Empty)
		{
			FadeTo(1f, fadeOutSpeed);
			if (guiTexture.color.a < 1f)
			{
				return;
			}
			enabled = false;
			if (quitting)
			{
				Application.Quit();
			}
			else
			{
				SceneManager.LoadScene(sceneToLoad);
			}
		}
	}

	void FadeTo(float alpha, float speed)
	{
		float a = guiTexture.color.a;
		float step = speed <= 0f ? 1f : speed * Time.deltaTime;
		a = a < alpha ? System.Math.Min(a + step, alpha) : System.Math.Max(a - step, alpha);
		guiTexture.color = new Color(0f, 0f, 0f, a);
	}

	public void LoadScene(string name)
	{
		sceneStarting = false;
		sceneToLoad = name;
	}

	public void ExitGame()
	{
		sceneStarting = false;
		quitting = true;
	}
}
