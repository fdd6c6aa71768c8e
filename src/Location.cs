/*
 * Shows the name of the area that a local player walks into. On trigger entry the lasting location
 * text is set, and when the name changes a banner fades in and a sound may play.
 */
using UnityEngine;
using UnityEngine.UI;

public class Location : MonoBehaviour {

    public bool applyAtStart = false;   // If the location is applied at object "start" instead of on trigger
    public string locationText = string.Empty;

    GameManager gameManager;
    Text locationTextRef;
    UITextFader locationEnterTextFader;

    bool visited = false;

    void Awake () {
        gameManager = FindObjectOfType<GameManager>();
        locationTextRef = GameObject.Find("PlayerLocationText").GetComponent<Text>();
        locationEnterTextFader = GameObject.Find("PlayerLocationEnterText").GetComponent<UITextFader>();
        if (applyAtStart) locationTextRef.text = locationText;
	}
	
	void OnTriggerEnter2D(Collider2D collision)
    {
        if (locationTextRef == null) return;
        if (collision.gameObject.tag != "Player") return;
        PhotonView pv;
        if ((pv = collision.gameObject.GetComponent<PhotonView>()) == null) return;
        // Offline, any player-tagged object with a PhotonView counts; online, only the locally
        // owned one does.
        if (!PhotonNetwork.offlineMode && !pv.isMine) return;
        bool diff = locationTextRef.text != locationText;
        locationTextRef.text = locationText;
        // Start-applied locations skip the banner on their first entry and show it on later ones.
        if (!applyAtStart || (applyAtStart && visited))
        {
            if (diff)
            {
                locationEnterTextFader.FadeIn(locationText, 3);
                // The sound plays only while the middle alert text is fully transparent.
                if (gameManager.middleAlert.text.color.a <= 0) gameManager.PlayWaveStartSound();
            }
        }
        visited = true;
    }
}
