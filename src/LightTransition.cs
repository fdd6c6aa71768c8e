/*
 * Drives the colour of the Light on this object from the LerpTab colour table. Each frame the red,
 * green and blue channels step toward the current entry at a fixed rate. Type 0 then loops through
 * the table, while types 1, 2 and 3 pick the entry from the properties of the networked player
 * whose Photon ID is photonOwner. HealthEntry turns a player's poison flag and health ratio into
 * an entry and is shared with LineTransition.
 */
using UnityEngine;

public class LightTransition : MonoBehaviour {

	GameManager gameManager;
	public int type;
    private Light lightSource;
    public Color[] LerpTab;
    private int looper = 0;
	public int photonOwner = -1;
	int pNum = -1;
	/// <summary>
	/// Channel change per second; at 0.3 a full swing from 0 to 1 takes about 3.3 seconds.
	/// </summary>
	float ColorTrans = 0.3f;

    void Start () {
		gameManager = FindObjectOfType<GameManager> ();
        lightSource = GetComponent<Light>();
		lightSource.intensity = 0.8f;
	}
	
	
	void Update () {
        if (LerpTab == null || LerpTab.Length == 0) return;
        // A single entry is applied directly with no fade, and the player-driven logic below is
        // skipped, so types 1 to 3 need at least two entries.
        if(LerpTab.Length == 1)
        {
            if(lightSource.color != LerpTab[0])
            {
                lightSource.color = LerpTab[0];
            }
        }else
        {
            float LerpTime = Time.deltaTime * ColorTrans;
            float LT_Red = lightSource.color.r;
            float LT_Green = lightSource.color.g;
            float LT_Blue = lightSource.color.b;
            // Each channel moves by the same step and is clamped at the target, so channels with
            // smaller gaps arrive first; a step that overshoots lands exactly on the target value.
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
            // Alpha is carried over unchanged from the current colour.
            lightSource.color = new Color(LT_Red,LT_Green,LT_Blue,lightSource.color.a);
            if (type == 0)
            {
                // Exact float comparison works because every channel is clamped onto the target
                // rather than approaching it.
                if (lightSource.color.r == LerpTab[looper].r && lightSource.color.b == LerpTab[looper].b && lightSource.color.g == LerpTab[looper].g)
                {
                    looper++;
                    looper %= LerpTab.Length;
                }
            }else
            {
				// pNum is the owner's index in playerList. It is searched again whenever the entry
				// there is not the owner (not found yet, or a player before it left). On the first
				// match the colour snaps to the full-health or unflagged entry, so it does not fade
				// from the old colour.
				if(pNum == -1 || pNum >= PhotonNetwork.playerList.Length || PhotonNetwork.playerList [pNum].ID != photonOwner){
					bool first = pNum == -1;
					pNum = -1;
					for (int p = 0; p < PhotonNetwork.playerList.Length; p++) {
						if (photonOwner == PhotonNetwork.playerList [p].ID) {
							pNum = p;
							// A repeat lookup after the owner's index moved only updates pNum,
							// without snapping the colour.
							if (!first) break;

							// Entry 1 exists here because this branch is only reached with two or
							// more entries; type 1 needs five for entry 4.
							if (type == 1 && LerpTab.Length >= 5) {
								lightSource.color = LerpTab [4];
								lightSource.intensity = 0.8f;
							} else if (type == 2) {
								lightSource.color = LerpTab [1];
								lightSource.intensity = 0.8f;
							} else if (type == 3) {
								lightSource.color = LerpTab [1];
								lightSource.intensity = 0.8f;
							}
							break;
						}
					}
				}
				// Owner not in the player list: this frame's fade still ran, but the entry is not
				// changed.
				if(pNum == -1)return;
                // The entry chosen below is faded toward on the next frame, since this frame's
                // fade has already run.
                if (type == 1)
                {
					if (LerpTab == null) return;
					if (LerpTab.Length < 5)
						return;
					looper = HealthEntry (gameManager, pNum);

                }else
					if (type == 2) {
					if (LerpTab == null) return;
					if (LerpTab.Length < 2)
						return;
					int isDC = gameManager.GetPlayerProperty<int> (pNum, "dc");


					// A dc value of 1 selects entry 0; any other value selects entry 1.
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


					// An lt value of 1 selects entry 0; any other value selects entry 1.
					if (LT == 1) {
						looper = 0;
					} else {
						looper = 1;
					}
                }
            }
        }
	}

	// The entry a type 1 table shows for the player at pNum: poison overrides health with entry 0;
	// otherwise a ratio of 0.4 (40 of 100) gives entry 2, and 0.75 and above gives entry 4.
	// LineTransition and SpriteTransition pick their type 1 entry here too.
	public static int HealthEntry (GameManager gameManager, int pNum) {
		// Example: 20 of 100 gives 0.2 and entry 1; 60 of 100 gives 0.6 and entry 3. The ratio is
		// computed first but is not used when Poison is 1.
		int health = gameManager.GetPlayerProperty<int> (pNum, "Health");
		int maxHealth = gameManager.GetPlayerProperty<int> (pNum, "MaxHealth");
		float percent = (float)health / maxHealth;
		if (gameManager.GetPlayerProperty<int> (pNum, "Poison") == 1) {
			return 0;
		} else if (percent < 0.3f) {
			return 1;
		} else if (percent < 0.5f) {
			return 2;
		} else if (percent < 0.75f) {
			return 3;
		}
		return 4;
	}
}
