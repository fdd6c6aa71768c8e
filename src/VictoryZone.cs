/*
 * Tracks the objects tagged Player inside this trigger zone and colors the parent's lens flares by
 * whether a Zombie-tagged enemy is nearby. On the master or offline client, it declares victory
 * once every living player is inside. Trigger callbacks maintain the inside list, and Update polls
 * once a second. That poll catches deaths and monster movement that fire no trigger event.
 */
using Opsive.ThirdPersonController;
using System.Collections.Generic;
using UnityEngine;

public class VictoryZone : MonoBehaviour
{
    GameManager gameManager;
    Player[] players;
    /// <summary>
    /// Counts down to the next poll; it starts at 0, so the first Update polls at once.
    /// </summary>
    float playerTimer;
    /// <summary>
    /// Cooldown in seconds before the monster warning may be shown again.
    /// </summary>
    float monsterWarningTimer;
    /// <summary>
    /// Player objects currently inside the zone, kept without duplicates.
    /// </summary>
    List<GameObject> insideList = new List<GameObject>();
    /// <summary>
    /// Radius of the monster search sphere around this object's position.
    /// </summary>
    float monsterRadius = 3;

    void Start()
    {
        this.gameManager = FindObjectOfType<GameManager>();

        UpdatePlayerText();
    }

    void Update()
    {
        if (monsterWarningTimer > 0)
        {
            monsterWarningTimer -= Time.deltaTime;
        }

        this.playerTimer -= Time.deltaTime;
        if (this.playerTimer <= 0)
        {
            UpdatePlayerText();
            if ((PhotonNetwork.offlineMode) || (PhotonNetwork.isMasterClient))
            {
                CheckVictory();
            }
            this.playerTimer = 1f;
        }
    }

    /// <summary>
    /// An entering player can complete the evacuation immediately instead of waiting for the next
    /// poll.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag != "Player")
        {
            return;
        }

        if (!insideList.Contains(collision.gameObject))
        {
            insideList.Add(collision.gameObject);
        }

        UpdatePlayerText();
        if ((PhotonNetwork.offlineMode) || (PhotonNetwork.isMasterClient))
        {
            CheckVictory();
        }
    }

    /// <summary>
    /// Victory is not rechecked here, because having fewer players inside cannot complete it.
    /// </summary>
    void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject.tag != "Player")
        {
            return;
        }

        if (insideList.Contains(collision.gameObject))
        {
            insideList.Remove(collision.gameObject);
        }

        UpdatePlayerText();
    }

    private void CullInsideList()
    {
        if (insideList == null || insideList.Count == 0)
        {
            return;
        }

        // Unity's overloaded equality makes destroyed GameObjects compare equal to null, so their
        // stale entries are dropped.
        insideList.RemoveAll(go => go == null);
    }

    private void UpdatePlayerText()
    {
        // Once an end state is reached, the flare color stays as it was.
        if ((gameManager.victoryController != null) && (gameManager.victoryController.state != VictoryController.EndState.NONE))
        {
            return;
        }

        if (MonstersInZone())
        {
            LensFlare[] lenses = transform.parent.GetComponentsInChildren<LensFlare>(true);
            for (int i = 0; i < lenses.Length; i++)
            {
                lenses[i].color = new Color32(255, 20, 0, 176);
            }
        }
        else
        {
            LensFlare[] lenses = transform.parent.GetComponentsInChildren<LensFlare>(true);
            for (int i = 0; i < lenses.Length; i++)
            {
                lenses[i].color = new Color32(83, 255, 0, 186);
            }
        }
    }

    private void CheckVictory()
    {
        if ((!PhotonNetwork.offlineMode) && (!PhotonNetwork.isMasterClient))
        {
            return;
        }

        if ((gameManager.victoryController != null) && (gameManager.victoryController.state != VictoryController.EndState.NONE))
        {
            return;
        }

        CullInsideList();

        if (insideList == null || insideList.Count == 0)
        {
            return;
        }

        if (MonstersInZone())
        {
            // The warning shows for 3 seconds at most once per 15 seconds: a check at t=0 warns,
            // and checks from t=1 to t=14 stay silent.
            if ( (insideList != null) && (insideList.Count > 0) && (monsterWarningTimer <= 0) )
            {
                gameManager.inspectionController.Enable("The evac zone must be clear of monsters!", 3.0f);
                monsterWarningTimer = 15;
            }
            return;
        }

        // Only players with health above zero must be inside, so dead players don't block
        // evacuation.
        Player[] potentialPlayers = FindObjectsOfType<Player>();
        List<Player> players = new List<Player>();
        foreach (Player potentialPlayer in potentialPlayers)
        {
            if (potentialPlayer.GetComponent<CharacterHealth>().CurrentHealth > 0)
            {
                players.Add(potentialPlayer);
            }
        }

        if (players == null)
        {
            return;
        }

        // Every living player must be in the list; extra entries don't matter.
        if (players.TrueForAll(player => insideList.Contains(player.gameObject)))
        {
            gameManager.photonView.RPC("Victory", PhotonTargets.All);
        }
    }

    private bool MonstersInZone()
    {
        // The shift turns the Enemies layer index into a one-bit mask, and hits are then filtered
        // by the Zombie tag.
        Collider[] collisions = Physics.OverlapSphere(this.transform.position, monsterRadius, 1 << LayerMask.NameToLayer("Enemies"));

        for (int i = 0; i < collisions.Length; i++)
        {
            if (collisions[i].gameObject.tag == "Zombie")
            {
                return true;
            }
        }
        
        return false;
    }
}
