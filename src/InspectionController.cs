using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a message (notices, what the player inspects) in its Text for a given time, then hides
/// it. "&lt;BR&gt;" in a message is a line break.
/// </summary>
public class InspectionController : MonoBehaviour
{
	GameManager gameManager;
	public Player curPlayer;
	Text text;
	float timer = 0f;

	void Awake()
	{
		gameManager = FindObjectOfType<GameManager>();
		gameManager.inspectionController = this;
		text = GetComponentInChildren<Text>(true);
		text.enabled = false;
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
			text.enabled = false;
		}
	}

	public void Enable(string message, float time)
	{
		text.text = message.Replace("<BR>", "\n");
		text.enabled = true;
		timer = time;
	}

	// An interest's text; one entered by walking in also sets its objective for everyone.
	public void Enable(Interest interest)
	{
		Enable(interest.interestText, 5f);
		if (interest.onEntry && interest.objectiveOnEntry != null && interest.objectiveOnEntry != string.Empty)
		{
			gameManager.photonView.RPC("UpdateObjectiveText", PhotonTargets.All, interest.objectiveOnEntry);
		}
	}

	// Called once the local player (curPlayer) is spawned: a message left from before is cleared.
	public void SetPlayerObjects()
	{
		timer = 0f;
		text.enabled = false;
	}
}
