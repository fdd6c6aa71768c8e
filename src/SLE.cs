/*
 * Keeps a text label above its parent object and, when enabled, fills it with a bot's name and
 * health status or a remote player's name. Awake caches the GameManager, applies the sorting
 * settings to the MeshRenderer and looks up a Player on the parent. Start and LateUpdate then read
 * that cached Player. In a Photon room, the label shows a remote owner's name; for a local or
 * view-less parent it hides itself.
 */
using UnityEngine;

public class SLE : MonoBehaviour {
    /// <summary>
    /// These values are applied in Awake only, so changing them later has no effect on the
    /// renderer.
    /// </summary>
    public string SortingLayerName = "Foreground";
    public int SortingOrder = 3;

    public float xOffset;
    public float yOffset = 0.3f;

    /// <summary>
    /// When false, the text is never written here and the label only follows its parent.
    /// </summary>
    public bool updateTextToPlayerName;

    private GameObject parent;
    private Player parentScript;

    private GameManager gameManager;
    void Awake() {
        gameManager = GameObject.FindObjectOfType<GameManager>();
        if (this.gameObject.GetComponent<MeshRenderer>() != null)
        {
            this.gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
            this.gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
        }
        if (transform.parent != null)
        {
            parent = transform.parent.gameObject;
        }

        if (parent != null && parent.GetComponent<Player>() != null)
        {
            parentScript = parent.GetComponent<Player>();
        }
    }

    void Start() {
        if (updateTextToPlayerName) {
            if (parentScript != null && parentScript.isBot) {
                string health = string.Empty;
                // Example: health 40 of maxHealth 100 gives 0.4. That is not below 0.3 but is
                // below 0.5, so the status is orange Caution. Poison is checked first and
                // overrides the ratio.
                float level = (float)parentScript.player.health / (float)parentScript.player.maxHealth;
                if (parentScript.player.poisoned) {
                    health = "<color=purple>Poison</color>";
                } else if (level < 0.3f) {
                    health = "<color=red>Danger</color>";
                } else if (level < 0.5f) {
                    health = "<color=orange>Caution</color>";
                }
                else if (level < 0.75f) {
                    health = "<color=yellow>Warning</color>";
                }
                else {
                    health = "<color=green>Fine</color>";
                }
                // Start puts the status in parentheses, but LateUpdate rewrites the text every
                // frame without them.
                gameObject.GetComponent<TextMesh>().text = gameManager.CharacterName(parentScript.player.character) + " (" + health + ")";

            }
            else if (PhotonNetwork.connected && PhotonNetwork.inRoom && !PhotonNetwork.offlineMode)
            {
                PhotonView view = transform.parent.GetComponent<PhotonView>();
                // Only a view owned by another client gets a name label.
                if (view != null && !view.isMine)
                {
                    gameObject.GetComponent<TextMesh>().text = "<color=yellow>" + view.owner.name + "</color>";
                }
                else
                {
                    // A deactivated object also stops running LateUpdate, so the label no longer
                    // follows its parent.
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void LateUpdate() {
        if (updateTextToPlayerName) {
            if (parentScript != null && parentScript.isBot) {
                string health = string.Empty;
                float level = (float)parentScript.player.health / (float)parentScript.player.maxHealth;
                if (parentScript.player.poisoned) {
                    health = "<color=purple>Poison</color>";
                } else if (level < 0.3f) {
                    health = "<color=red>Danger</color>";
                } else if (level < 0.5f) {
                    health = "<color=orange>Caution</color>";
                }
                else if (level < 0.75f) {
                    health = "<color=yellow>Warning</color>";
                }
                else {
                    health = "<color=green>Fine</color>";
                }
                gameObject.GetComponent<TextMesh>().text = gameManager.CharacterName(parentScript.player.character) + " " + health;

            }
        }
        // Resetting the rotation keeps the label unrotated even when the parent turns. The
        // position is the parent's, shifted by xOffset and yOffset, with the parent's z kept.
        transform.rotation = Quaternion.identity;
        transform.position = new Vector3(transform.parent.transform.position.x + xOffset, transform.parent.transform.position.y + yOffset, transform.parent.transform.position.z);
    }
}
