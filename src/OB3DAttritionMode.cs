/*
 * Runs a clear-the-horde objective on the client that owns this PhotonView. Once GameManager
 * reports first-time setup done, it counts living zombies every five seconds and broadcasts the
 * result. A nonzero count updates the enemy counter on all clients. Zero triggers Victory
 * everywhere, which swaps the success object sets, sets the objective to Escape! and deactivates
 * this object, so Update stops and no further checks run.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.ThirdPersonController;
using System.Linq;

public class OB3DAttritionMode : MonoBehaviour
{
	private GameManager gameManager;
    public PhotonView photonView;
    public GameObject[] activateOnSuccess;
    public GameObject[] deactivateOnSuccess;
	private Text playerHordeText;
    private OB3DUpdateTextAndFadeOut playerLocationEnterText;
	/// <summary>
	/// Starts at zero, so the first check happens on the first eligible frame; later checks are
	/// five seconds apart.
	/// </summary>
	private float checkTimer;

	void Awake()
	{
		gameManager = FindObjectOfType<GameManager>();
        // Overwrites any PhotonView assigned in the Inspector with the one on this object.
        photonView = GetComponent<PhotonView>();
        
        playerHordeText = GameObject.Find("PlayerHordeText").GetComponent<Text>();
		playerHordeText.fontSize = 38;

        playerLocationEnterText = GameObject.Find("PlayerLocationEnterText").GetComponent<OB3DUpdateTextAndFadeOut>();
        playerLocationEnterText.text.fontSize = 60;
    }
	
	void Update()
	{
        if(!gameManager.firstTimeSetupDone)
        {
            return;
        }

        if(!photonView.isMine)
        {
            return;
        }

        checkTimer -= Time.deltaTime;
        
        if(checkTimer <= 0)
		{          
            CheckForEnemies();
			checkTimer = 5f;
        }
	}

	public void CheckForEnemies()
    {
        int enemyCount = 0;
		CharacterHealth[] enemies = FindObjectsOfType<CharacterHealth>();

        for (int i = 0; i < enemies.Length; i++)
        {
            // Counts only objects whose name contains Zombie and whose health is above zero. For
            // example, three zombies with one at 0 health give a count of 2.
            if (enemies[i] != null && enemies[i].transform.gameObject.name.Contains("Zombie"))
            {
                if (enemies[i].CurrentHealth > 0)
                {
                    enemyCount++;
                }
            }
        }

        if (enemyCount == 0)
        {
            photonView.RPC("Victory", PhotonTargets.All);
        }
        else
        {
            photonView.RPC("UpdateStatus", PhotonTargets.All, enemyCount);
        }
    }

    [PunRPC]
    public void Victory()
    {
        playerHordeText.text = string.Empty;

        for (int i = 0; i < activateOnSuccess.Length; i++)
        {
            if (activateOnSuccess[i] != null)
            {
                activateOnSuccess[i].SetActive(true);
            }
        }

        for (int i = 0; i < deactivateOnSuccess.Length; i++)
        {
            if (deactivateOnSuccess[i] != null)
            {
                deactivateOnSuccess[i].SetActive(false);
            }
        }

        gameManager.UpdateObjectiveText("Escape!");
        gameObject.SetActive(false);
    }

    [PunRPC]
    public void UpdateStatus(int enemyCount)
    {
        playerHordeText.text = "<color=orange>Enemies Remaining:</color> " + enemyCount;
	}
}
