/*
 * Fades the start colour of the LineRenderer on this object toward entries of LerpTab, with the
 * same per-channel stepping and entry selection as LightTransition, whose HealthEntry it calls for
 * type 1. The faded colour gets a fixed alpha of 0.8. While a LaserDot descendant is active on the
 * main player, the line copies that dot's sprite colour instead of fading. Start caches the
 * components that Update reads.
 */
using UnityEngine;

public class LineTransition : MonoBehaviour {

	GameManager gameManager;
    public Color[] LerpTab;
	public int type;
    private int looper = 0;
    private LineRenderer line;
	private GameObject laserDot;
	private SpriteRenderer sr;
	private Player player;

	float ColorTrans = 0.3f;
	public int photonOwner = -1;
	int pNum = -1;

    void Start () {
		gameManager = FindObjectOfType<GameManager> ();
        line = GetComponent<LineRenderer>();
		// The dot is optional; sr stays null when no descendant has this name, which turns off the
		// copy branch in Update.
		laserDot = FindObject (gameObject, "LaserDot");
		if (laserDot != null) {
			sr = laserDot.GetComponent<SpriteRenderer> ();
		}
		player = GetComponent<Player> ();
	}

	/// <summary>
	/// Searches the parent and all its descendants, inactive ones included, and returns the first
	/// name match in the order Unity lists them; a null parent or no match gives null.
	/// </summary>
	public GameObject FindObject(GameObject parent, string name)
	{
		if (parent == null ) return null;
		Transform[] trs= parent.GetComponentsInChildren<Transform>(true);
		foreach(Transform t in trs){
			if(t.name == name){
				return t.gameObject;
			}
		}
		return null;
	}

    void Update () {
		if (LerpTab == null || LerpTab.Length == 0) return;
		if (line == null) return;
        if(LerpTab.Length == 1)
        {
            if(line.startColor != LerpTab[0])
            {
                // A single entry is applied with alpha forced to 1, and the rest of Update is
                // skipped.
                line.startColor = new Color(LerpTab[0].r,LerpTab[0].g,LerpTab[0].b,1);
            }
			return;
        }
		// Copy mode returns before the fade, so looper and pNum are not updated while the dot is
		// shown.
		if (sr != null && laserDot != null && laserDot.GetActive () && player != null && player.player.mainPlayer) {
			if (line.startColor != sr.color) {
				line.startColor = sr.color;
			}
			return;
		}
        float LerpTime = Time.deltaTime * ColorTrans;
        float LT_Red = line.startColor.r;
        float LT_Green = line.startColor.g;
        float LT_Blue = line.startColor.b;
        // Example: a channel at 0.2 heading for 0.25 in a 0.2 second frame steps by 0.06 to 0.26,
        // then is clamped to 0.25.
        if (LT_Red < LerpTab[looper].r)
        {
            LT_Red += Time.deltaTime* ColorTrans;
            if(LT_Red > LerpTab[looper].r)
            {
                LT_Red = LerpTab[looper].r;
            }
        }else
        if (LT_Red > LerpTab[looper].r)
        {
            LT_Red -= Time.deltaTime * ColorTrans;
            if (LT_Red < LerpTab[looper].r)
            {
                LT_Red = LerpTab[looper].r;
            }
        }
        if (LT_Green < LerpTab[looper].g)
        {
            LT_Green += Time.deltaTime * ColorTrans;
            if (LT_Green > LerpTab[looper].g)
            {
                LT_Green = LerpTab[looper].g;
            }
        }
        else
        if (LT_Green > LerpTab[looper].g)
        {
            LT_Green -= Time.deltaTime * ColorTrans;
            if (LT_Green < LerpTab[looper].g)
            {
                LT_Green = LerpTab[looper].g;
            }
        }
        if (LT_Blue < LerpTab[looper].b)
        {
            LT_Blue += Time.deltaTime * ColorTrans;
            if (LT_Blue > LerpTab[looper].b)
            {
                LT_Blue = LerpTab[looper].b;
            }
        }
        else
        if (LT_Blue > LerpTab[looper].b)
        {
            LT_Blue -= Time.deltaTime * ColorTrans;
            if (LT_Blue < LerpTab[looper].b)
            {
                LT_Blue = LerpTab[looper].b;
            }
        }
        // Only startColor is faded, and alpha stays 0.8 whatever the table entry holds.
        line.startColor = new Color(LT_Red,LT_Green,LT_Blue,0.8f);

        if (type == 0)
        {
            // Exact comparison is reliable because each channel is clamped onto its target.
            if (line.startColor.r == LerpTab[looper].r && line.startColor.b == LerpTab[looper].b && line.startColor.g == LerpTab[looper].g)
            {
                looper++;
                looper %= LerpTab.Length;
            }
        }else
        {
			// Looks up the owner's playerList index again whenever the entry there is not the owner
			// (not found yet, or a player before it left). On the first match the colour snaps to
			// the full-health or unflagged entry.
			if(pNum == -1 || pNum >= PhotonNetwork.playerList.Length || PhotonNetwork.playerList [pNum].ID != photonOwner){
				bool first = pNum == -1;
				pNum = -1;
				for (int p = 0; p < PhotonNetwork.playerList.Length; p++) {
					if (photonOwner == PhotonNetwork.playerList [p].ID) {
						pNum = p;
						// A repeat lookup only refreshes the index, without snapping the colour.
						if (!first) break;

						if (type == 1 && LerpTab.Length >= 5) {
							line.startColor = LerpTab [4];
						} else if (type == 2) {
							// Index 1 exists because single-entry tables returned earlier.
							line.startColor = LerpTab [1];
						} else if (type == 3) {
							line.startColor = LerpTab [1];
						}
						break;
					}
				}
			}
			if(pNum == -1)return;


            if (type == 1)
            {
				if (LerpTab == null) return;
				if (LerpTab.Length < 5)
					return;
				looper = LightTransition.HealthEntry (gameManager, pNum);

            }else
				if (type == 2) {
					if (LerpTab == null) return;
					if (LerpTab.Length < 2)
						return;
					int isDC = gameManager.GetPlayerProperty<int> (pNum, "dc");


					// A dc value of 1 selects entry 0 and anything else entry 1; the fade toward
					// it runs on the next frame.
					if (isDC == 1) {
						looper = 0;
					} else {
						looper = 1;
					}
                } else
					if (type == 3) {
						if (LerpTab == null) return;
						if (LerpTab.Length < 2)
							return;
						int LT = gameManager.GetPlayerProperty<int> (pNum, "lt");


						if (LT == 1) {
							looper = 0;
						} else {
							looper = 1;
						}
                }
        }
    }
}
