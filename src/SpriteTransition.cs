using UnityEngine;

/// <summary>
/// The SpriteRenderer twin of LightTransition and LineTransition: fades the sprite's colour toward
/// one LerpTab entry (RGB only, the alpha is kept). Type 0 cycles through all entries; types 1 to 3
/// pick the entry from the synced properties of the player whose Photon ID equals photonOwner
/// (1 health or poison, 2 "dc", 3 "lt").
/// </summary>
public class SpriteTransition : MonoBehaviour {

	GameManager gameManager;
	public Color[] LerpTab;
	public int type;
	public int photonOwner = -1;
	SpriteRenderer sr;
	int looper = 0;
	int pNum = -1;
	float ColorTrans = 0.3f;

	void Start () {
		gameManager = FindObjectOfType<GameManager> ();
		sr = GetComponent<SpriteRenderer> ();
	}

	// Moves at most d toward the target, landing on it exactly.
	static float Step (float from, float to, float d) {
		return from < to ? System.Math.Min (from + d, to) : System.Math.Max (from - d, to);
	}

	void Update () {
		if (LerpTab == null || LerpTab.Length == 0 || sr == null) return;
		if (LerpTab.Length == 1) {
			if (sr.color != LerpTab [0]) {
				sr.color = LerpTab [0];
			}
			return;
		}
		float d = Time.deltaTime * ColorTrans;
		Color c = sr.color;
		Color t = LerpTab [looper];
		sr.color = new Color (Step (c.r, t.r, d), Step (c.g, t.g, d), Step (c.b, t.b, d), c.a);
		if (type == 0) {
			if (sr.color.r == t.r && sr.color.g == t.g && sr.color.b == t.b) {
				looper = (looper + 1) % LerpTab.Length;
			}
			return;
		}
		// The owner's playerList index is searched again whenever the entry there is not the owner (not
		// found yet, or a player before it left); on the first find the colour snaps to the full-health
		// or unflagged entry.
		if (pNum == -1 || pNum >= PhotonNetwork.playerList.Length || PhotonNetwork.playerList [pNum].ID != photonOwner) {
			bool first = pNum == -1;
			pNum = -1;
			for (int p = 0; p < PhotonNetwork.playerList.Length; p++) {
				if (photonOwner == PhotonNetwork.playerList [p].ID) {
					pNum = p;
					if (first && (type != 1 || LerpTab.Length >= 5)) sr.color = LerpTab [type == 1 ? 4 : 1];
					break;
				}
			}
			if (pNum == -1) return;
		}
		if (type == 1) {
			if (LerpTab.Length < 5) return;
			looper = LightTransition.HealthEntry (gameManager, pNum);
		} else if (type == 2) {
			looper = gameManager.GetPlayerProperty<int> (pNum, "dc") == 1 ? 0 : 1;
		} else if (type == 3) {
			looper = gameManager.GetPlayerProperty<int> (pNum, "lt") == 1 ? 0 : 1;
		}
	}
}
