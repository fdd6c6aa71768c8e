/*
 * Shows and hides a map behind a full-screen fader image, and lets the player pan and zoom it
 * while it is visible. EnableMap and DisableMap only start a fade. Update then raises the fader
 * alpha until the screen is covered, switches the map object on or off at full cover, and lowers
 * the alpha again to reveal the result. Map controls work only while the map object is active and
 * the fader is nearly clear. The player's actions stay blocked from EnableMap until DisableMap.
 */
using DMM;
using UnityEngine;
using UnityEngine.UI;

public class MapController : MonoBehaviour
{
	GameManager gameManager;
	
	/// <summary>
	/// Alpha change per second: at 2.5 the fader takes 0.4 s to cover the screen and 0.4 s to clear
	/// again.
	/// </summary>
	const float FADE_SPEED = 2.5f;
	Image image;
	
	/// <summary>
	/// True while the fader rises toward full cover. Update clears it when alpha reaches 1, and the
	/// fade back in starts from there.
	/// </summary>
	bool fadeOut = false;
	
	GameObject mapObj;
	
	/// <summary>
	/// Decides whether the map is switched on or off at the moment of full cover.
	/// </summary>
	bool enableMapOnFadeOut = true;
	
	void Awake()
	{
		gameManager = FindObjectOfType<GameManager>();
		image = GameObject.Find("Map Fader").GetComponent<Image>();
		mapObj = DMMap.instance.gameObject;
	}
	
	void Update()
	{
		if(DMMap.instance != null && DMMap.instance.gameObject.GetActive())
		{
			// Input is ignored while the fader visibly covers the screen, so the map cannot move
			// during a transition.
			if(image.color.a <= 0.05f)
			{
				if(gameManager.rwPlayer.GetAxis("Horizontal") < -0.2f)
				{
					// Panning moves 25 units per second and is clamped to ±100 on each axis, so
					// held input takes 4 s to reach an edge from the centre.
					DMMap.instance.scrollOffset.x -= 25.0f * Time.deltaTime;
					if(DMMap.instance.scrollOffset.x < -100.0f)
					{
						DMMap.instance.scrollOffset.x = -100.0f;
					}
				}
				else if(gameManager.rwPlayer.GetAxis("Horizontal") > 0.2f)
				{
					DMMap.instance.scrollOffset.x += 25.0f * Time.deltaTime;
					if(DMMap.instance.scrollOffset.x > 100.0f)
					{
						DMMap.instance.scrollOffset.x = 100.0f;
					}
				}
				
				if(gameManager.rwPlayer.GetAxis("Vertical") < -0.2f)
				{
					DMMap.instance.scrollOffset.y -= 25.0f * Time.deltaTime;
					if(DMMap.instance.scrollOffset.y < -100.0f)
					{
						DMMap.instance.scrollOffset.y = -100.0f;
					}
				}
				else if(gameManager.rwPlayer.GetAxis("Vertical") > 0.2f)
				{
					DMMap.instance.scrollOffset.y += 25.0f * Time.deltaTime;
					if(DMMap.instance.scrollOffset.y > 100.0f)
					{
						DMMap.instance.scrollOffset.y = 100.0f;
					}
				}
				
				// Fire1 zooms down toward 34 and Fire2 up toward 100, at 25 per second, on the
				// currently loaded config only.
				if(gameManager.rwPlayer.GetAxis("Fire1") > 0.2f)
				{
					DMMap.instance.configs[DMMap.instance.loadedConfig].zoom -= 25.0f * Time.deltaTime;
					if(DMMap.instance.configs[DMMap.instance.loadedConfig].zoom < 34.0f)
					{
						DMMap.instance.configs[DMMap.instance.loadedConfig].zoom = 34.0f;
					}
				}
				else if(gameManager.rwPlayer.GetAxis("Fire2") > 0.2f)
				{
					DMMap.instance.configs[DMMap.instance.loadedConfig].zoom += 25.0f * Time.deltaTime;
					if(DMMap.instance.configs[DMMap.instance.loadedConfig].zoom > 100.0f)
					{
						DMMap.instance.configs[DMMap.instance.loadedConfig].zoom = 100.0f;
					}
				}
			}
		}
		
		// There is nothing to animate once the fade has reached full cover, or once the fade back
		// in has reached clear.
		if(fadeOut && image.color.a >= 1.0f || !fadeOut && image.color.a <= 0.0f)
		{
			return;
		}
		
		if(fadeOut)
		{
			//fade out
			image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a + FADE_SPEED * Time.deltaTime);
			//fade out ended
			if(image.color.a >= 1.0f)
			{
				//enable map
				if(enableMapOnFadeOut)
				{
					if(DMMap.instance != null)
					{
						DMMap.instance.gameObject.SetActive(true);
					}
				}
				//disable map
				else
				{
					if(DMMap.instance != null)
					{
						DMMap.instance.gameObject.SetActive(false);
					}
				}
				fadeOut = false;
			}
		}
		else
		{
			//fade in
			image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a - FADE_SPEED * Time.deltaTime);
		}
	}
	
	public void EnableMap()
	{
		// Calls during a fade cycle are ignored, because alpha stays above zero from the first
		// step until the fade back in ends.
		if(image.color.a > 0.0f)
		{
			return;
		}
		
		//Start from an invisible state (we have to set a non-zero value, I don't know why)
		image.color = new Color(image.color.r, image.color.g, image.color.b, 0.001f);
		// Because alpha is already non-zero here, IsMapEnabled reports true at once and any
		// further Enable or Disable call returns until the cycle ends.
		enableMapOnFadeOut = true;
		fadeOut = true;
		
		// Every opening starts with the map centred.
		DMMap.instance.scrollOffset = new Vector2(0, 0);
		
		gameManager.curPlayer.player.blockPlayerAction = true;
	}
	
	public void DisableMap()
	{
		if(image.color.a > 0.0f)
		{
			return;
		}
		
		enableMapOnFadeOut = false;
		fadeOut = true;
		
		gameManager.curPlayer.player.blockPlayerAction = false;
	}
	
	public bool IsMapEnabled()
	{
		// Counts the map as enabled for the whole transition, including the fade before it
		// appears.
		return mapObj.GetActive() || image.color.a > 0.0f;
	}
}
