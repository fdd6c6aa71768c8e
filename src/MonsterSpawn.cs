/*
 * Spawns enemies for a level and, in wave scenes, runs the whole wave cycle. On the master client
 * (or offline), Update counts down spawnTimer and calls SpawnEnemy, which fills a free slot in
 * currentSpawns. The enemy goes at the nearest tagged spawn point to a random player that has no
 * player or enemy within 15 units. In Onslaught scenes, GetWave turns deaths into a wave number; a
 * change sends EndWave to every client, which starts an intermission, and when that runs out
 * NextWave is sent to every client. Horde or capped spawners finish through EndSpawn, which
 * destroys the spawner over the network.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MonsterSpawn : MonoBehaviour {

	[Tooltip("The amount of time between monster spawns")]
	public float timeBetweenSpawns = 60.0f;

	[Tooltip("Is this spawn point actively spawning monsters?")]
	public bool activeSpawning;

	[Tooltip("The amount of monsters to spawn on each iteration")]
	public int monstersToSpawn = 1;

	[Tooltip("The amount of CONCURRENT monsters that can be spawned")]
	public int concurrentMonsters = 6;

	/// <summary>
	/// -1 means no limit, since every use checks maxSpawns != -1. In horde mode the limit is
	/// compared with deaths; otherwise it is compared with numSpawns.
	/// </summary>
	[Tooltip("The maximum # of monsters that can be spawned")]
	public int maxSpawns = -1;

	[Tooltip("List of potential monsters to spawn (Use enemy ids)")]
	public int[] monsterList;

	[Tooltip("Spawning is activated when player enters the bounding box")]
	public bool spawnOnEntry;

	[Tooltip("Determines if additional monsters will spawn with increased player count")]
	public bool scaleWithMorePlayers = true;

	/// <summary>
	/// Awake deactivates the spawner when the "dif" property is below this value, unless that
	/// property is 99.
	/// </summary>
	[Tooltip("The difficulty (and above) that this spawner will work")]
	public int difficult;

	/// <summary>
	/// Added once for difficulties above NORMAL and again for those above HARD, before the cap on
	/// monstersToSpawn.
	/// </summary>
	[Tooltip("The amount of monsters to scale up for each difficulty level")]
	public int scalePerDifficulty;

	/// <summary>
	/// Filled in Awake with every object tagged "MonsterSpawn". SpawnEnemy re-sorts it in place by
	/// distance on every call, so its order changes at run time.
	/// </summary>
	[Tooltip("Potential spawn locations for the monsters.")]
	private List<GameObject> spawnLocations;

	[Tooltip("Determines if enemies spawn in order or just randomly at different spawn points")]
	public bool randomSpawn;

	[Tooltip("A list of game objects to destroy once the enemy meter is depleted")]
	public GameObject[] destroyOnSuccess;

	/// <summary>
	/// Carries the EndWave, NextWave, RemoveHudCounter and ChangeActiveState RPCs to every client.
	/// </summary>
	public PhotonView photonView;

	#region HORDE
	public bool displayOnHud;
	public string hudHeader = string.Empty;

	public bool displayWaveOnHud;
	/// <summary>
	/// Both the number of deaths per wave in GetWave and the most enemies spawned per wave through
	/// spawnsThisWave.
	/// </summary>
	public int baseEnemiesInWave = 10;
	/// <summary>
	/// Last wave GetWave returned. A difference from the freshly computed wave is what signals a
	/// new wave.
	/// </summary>
	private int prevWave = 1;

	public bool displayMoneyOnHud;

	public bool isHorde;

	public string objectiveText = string.Empty;

	private OB3DXPSystem xpSystem;

	private Text hordeText;
	private UITextFader middleAlert;
	private UITextFader middleAlertTiny;

	/// <summary>
	/// When set, SpawnEnemy ignores monsterList, picks from tier0 to tier8 by wave and applies
	/// per-wave health and speed values. Repeated ids in a tier array make that id more likely to
	/// be picked.
	/// </summary>
	public bool useAutoTierSpawns;

	// Tiers
	private int[] tier0 = new int[] { 1, 3, 5 }; // Easy
	private int[] tier1 = new int[] { 1, 5, 23, 9 }; // Medium (3.5 Easy)
	private int[] tier2 = new int[] { 1, 3, 5, 23, 25, 29, 13 }; // Medium (4.0 Easy)
	private int[] tier3 = new int[] { 29, 7, 13, 27 }; // Medium/Hard (4.5)
	private int[] tier4 = new int[] { 29, 7, 5, 25, 25 }; // Hard (5.0)
	private int[] tier5 = new int[] { 29, 31, 25, 19, 27 }; // Hard (5.5)
	private int[] tier6 = new int[] { 29, 29, 31, 19, 19, 17, 15, 21 }; // Hard (6.0)
	private int[] tier7 = new int[] { 29, 31, 29, 31, 19, 19, 17, 15, 21, 25, 7, 5, 27 }; // Hard (6.5)
	private int[] tier8 = new int[] { 29, 31, 29, 31, 19, 19, 17, 15, 21, 25, 25, 7, 7, 5, 27 }; // Hard (7.0)

	// Onslaught item tiers
	private int[] tier0Weapons = new int[] { 1, 1, 1, 1, 8, 8, 17 };
	/// <summary>
	/// Item id pools for OnslaughtItemSpawns, chosen by wave number; repeated ids weight the random
	/// pick. Health has only two pools, switching at wave 12.
	/// </summary>
	private int[] tier0Ammo = new int[] { 2, 2, 9, 2 };
	private int[] tier0Health = new int[] { 4, 4, 4, 4, 5, 6, 6 };
	private int[] tier1Health = new int[] { 4, 4, 4, 4, 5, 5, 5, 6, 3, 7 };
	private int[] tier1Weapons = new int[] { 1, 1, 28, 8, 17 };
	private int[] tier1Ammo = new int[] { 2, 2, 2, 9 };
	private int[] tier2Weapons = new int[] { 28, 32, 8, 15, 17, 29 };
	private int[] tier2Ammo = new int[] { 2, 2, 2, 9, 16 };
	private int[] tier3Weapons = new int[] { 32, 8, 15, 35, 37, 29 };
	private int[] tier3Ammo = new int[] { 2, 2, 2, 9, 9, 16, 16, 38 };
	private int[] tier4Weapons = new int[] { 28, 32, 8, 15, 35, 37, 29, 11 };
	private int[] tier4Ammo = new int[] { 2, 2, 9, 9, 9, 16, 16, 16, 38, 12 };
	private int[] tier5Weapons = new int[] { 8, 15, 35, 37, 11 };
	private int[] tier5Ammo = new int[] { 2, 9, 9, 9, 16, 16, 38, 38, 12 };

	/// <summary>
	/// Read in Awake; IsOnslaught and IsExperiments compare it against fixed scene names.
	/// </summary>
	private string sceneName = string.Empty;

	// Internal
	private float spawnTimer;
	/// <summary>
	/// Public and only read in this class. It drives GetWave, GetRemainingEnemiesInWave,
	/// GetRemainingEnemies and the horde end condition.
	/// </summary>
	public int deaths;
	/// <summary>
	/// Counts only spawns made by the timer loop in Update; boss spawns from NextWave do not add to
	/// it.
	/// </summary>
	private int numSpawns;
	private int spawnAt;
	/// <summary>
	/// Fixed slots of size concurrentMonsters. SpawnEnemy takes the first null slot, and a
	/// destroyed enemy compares equal to null in Unity, which frees its slot.
	/// </summary>
	private GameObject[] currentSpawns;

	private const float INTERMISSION_TIME = 45f;
	/// <summary>
	/// Above zero means an intermission is running. Update then counts it down and skips all
	/// spawning.
	/// </summary>
	private float intermissionTimer;
	private AmbientRain ambientRain;
	/// <summary>
	/// Incremented per spawn only in Onslaught and reset to 0 by EndWave. It caps each wave at
	/// baseEnemiesInWave spawns.
	/// </summary>
	private int spawnsThisWave;
	/// <summary>
	/// Countdown that limits how often the master writes the "mri" room property to once per
	/// second.
	/// </summary>
	private float syncIntTimerTimer;
	/// <summary>
	/// True on the master from Awake, since it is the source of "mri"; other clients set it once
	/// they read a nonzero "mri".
	/// </summary>
	private bool intermissionTimerSynced;
	private GameManager gameManager;
	private Player[] playersComp;
	private GameObject[] weaponSpawn;
	private GameObject[] ammoSpawn;
	private GameObject[] healthSpawn;
	/// <summary>
	/// Guards the wave-1 item spawn in Update. It is only set on the master or offline.
	/// </summary>
	private bool firstItemSpawn;
	#endregion

	private void Awake(){

		gameManager = GameObject.Find ("GameScripts").GetComponent<GameManager> ();

		// Offline games keep settings in player properties and online games in room properties;
		// "dif" below is read the same way.
		if (PhotonNetwork.offlineMode) {
			sceneName = gameManager.GetPlayerProperty<string> ("Level");
		} else {
			sceneName = gameManager.GetRoomProperty<string> ("Level");
		}

		xpSystem = FindObjectOfType<OB3DXPSystem> ();

		GameObject[] spawnSpots = GameObject.FindGameObjectsWithTag ("MonsterSpawn");

		spawnLocations = new List<GameObject> ();

		if (spawnSpots != null) {
			for (int i = 0; i < spawnSpots.Length; i++) {
				spawnLocations.Add (spawnSpots [i]);
			}
		}

		hordeText = GameObject.Find ("PlayerHordeText").GetComponent<Text> ();
		middleAlert = GameObject.Find ("PlayerMiddleAlertText").GetComponent<UITextFader> ();
		middleAlertTiny = GameObject.Find ("PlayerMiddleAlertTextTiny").GetComponent<UITextFader> ();

		ambientRain = GameObject.Find ("Sound - Ambient Rain").GetComponent<AmbientRain> ();

		// Check if we can even spawn
		int dif = 0;
		if (PhotonNetwork.offlineMode) {
			dif = gameManager.GetPlayerProperty<int> ("dif");
		} else {
			dif = gameManager.GetRoomProperty<int> ("dif");
		}
		// A "dif" of 99 passes any threshold. For example, "dif" 1 with difficult 2 deactivates
		// the object and returns before the rest of the setup runs.
		if (dif != 99 && dif < difficult) {
			gameObject.SetActive (false);
			return;
		}

		playersComp = FindObjectsOfType<Player>();

		currentSpawns = new GameObject[concurrentMonsters];

		if (spawnLocations != null && spawnLocations.Count > 1) {
			spawnAt = Random.Range (0, spawnLocations.Count);
		}

		// Player-count scaling applies only to online rooms. For example, a base of 1 with 3
		// players gives 3 in Onslaught or horde and 2 otherwise; counts other than 2 to 4 add
		// nothing.
		if (scaleWithMorePlayers && !PhotonNetwork.offlineMode && PhotonNetwork.inRoom) {
			if (IsOnslaught () || isHorde) {
				if (PhotonNetwork.room.playerCount == 2) {
					monstersToSpawn += 1;
				} else if (PhotonNetwork.room.playerCount == 3) {
					monstersToSpawn += 2;
				} else if (PhotonNetwork.room.playerCount == 4) {
					monstersToSpawn += 3;
				}
			} else {
				if (PhotonNetwork.room.playerCount == 2) {
					// Leave as is
				} else if (PhotonNetwork.room.playerCount == 3) {
					monstersToSpawn += 1;
				} else if (PhotonNetwork.room.playerCount == 4) {
					monstersToSpawn += 2;
				}
			}
		}

		// Two separate checks, so a difficulty above HARD adds scalePerDifficulty twice.
		if (gameManager.gameDifficulty != Difficulty.INVALID && gameManager.gameDifficulty > Difficulty.NORMAL) {
			monstersToSpawn += scalePerDifficulty;
		}

		if (gameManager.gameDifficulty != Difficulty.INVALID && gameManager.gameDifficulty > Difficulty.HARD) {
			monstersToSpawn += scalePerDifficulty;
		}

		// The cap comes after all scaling. For example, a horde base of 1 with 4 players (+3) and
		// scalePerDifficulty 2 applied twice reaches 8, which is cut to 6.
		if (IsOnslaught() || isHorde) {
			if (monstersToSpawn > 6) {
				monstersToSpawn = 6;
			}
		} else {
			if (monstersToSpawn > 2) {
				monstersToSpawn = 2;
			}
		}

		// Onslaught starts with a 60 second intermission rather than a spawn delay; spawnTimer
		// stays 0 until EndWave sets it.
		if (IsOnslaught()) {
			intermissionTimer = 60;

			if (PhotonNetwork.isMasterClient) {
				intermissionTimerSynced = true;
			}

			if (ambientRain != null) {
				ambientRain.volume = 0.08f;
				ambientRain.musicVolume = 0.6f;
			}
		} else {
			if (isHorde) {
				// On this scene, horde kill targets grow with difficulty: +3 on HARD and +6 on the
				// two highest.
				if (SceneManager.GetActiveScene ().name == "Enkindle") {
					if (gameManager.gameDifficulty == Difficulty.HARD) {
						maxSpawns += 3;
					} else if (gameManager.gameDifficulty == Difficulty.BIOHAZARD || gameManager.gameDifficulty == Difficulty.NIGHTMARE) {
						maxSpawns += 6;
					}
				}
			}

			// Initial time until monsters spawn.
			if (PhotonNetwork.offlineMode) {
				// Delay before the first timed spawn outside Onslaught.
				spawnTimer = 10;
				Debug.Log ("<color=red>Offline mode awards 20 seconds of breathing room.</color>");
			} else {
				spawnTimer = 15;
				Debug.Log ("<color=red>Online mode awards 20 seconds of breathing room.</color>");
			}
		}

		// Item spawn points are only gathered for Onslaught, the only mode in which
		// OnslaughtItemSpawns goes past its first check.
		if (IsOnslaught ()) {
			weaponSpawn = GameObject.FindGameObjectsWithTag ("WeaponSpawn");
			ammoSpawn = GameObject.FindGameObjectsWithTag ("AmmoSpawn");
			healthSpawn = GameObject.FindGameObjectsWithTag ("HealthSpawn");
		}
	}

	/// <summary>
	/// Integer division gives the wave, so deaths 25 with base 10 gives wave 3. prevWave is
	/// overwritten on every call, so only the first call after a change sends EndWave, and only
	/// from the master or offline. Update calls this every frame in Onslaught, which is how wave
	/// ends are detected.
	/// </summary>
	public int GetWave()
	{
		int curWave = (deaths / baseEnemiesInWave) + 1;

		if (curWave != prevWave) {
			
			// New wave. Let's reward the player.
			if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) {
				photonView.RPC ("EndWave", PhotonTargets.All, deaths, curWave, prevWave);
			}

		}

		prevWave = curWave;

		return curWave;
	}

	/// <summary>
	/// Runs on the master or offline. It network-destroys every "Item" object, then restocks each
	/// weapon, ammo and health point from pools chosen by newWave.
	/// </summary>
	public void OnslaughtItemSpawns( int newWave)
	{

		if (!IsOnslaught ()) {
			return;
		}

		Debug.Log ("Attempting to Spawn Onslaught Items");

		// Destroy everything first
		GameObject[] itemsToBeDestroyed = GameObject.FindGameObjectsWithTag ("Item");
		if (itemsToBeDestroyed != null) {
			for (int i = 0; i < itemsToBeDestroyed.Length; i++) {
				PhotonNetwork.Destroy (itemsToBeDestroyed [i]);
			}
		}

		int[] tierWeapons = tier0Weapons;
		int[] tierAmmo = tier0Ammo;
		int[] tierHealth = tier0Health;

		// Only exact waves 1, 3, 6, 9 and 12 choose the lower pools; any other value, such as 15,
		// falls to the last branch.
		if (newWave == 1) {
			// Keep base
		} else if (newWave == 3) {
			tierWeapons = tier1Weapons;
			tierAmmo = tier1Ammo;
		} else if (newWave == 6) {
			tierWeapons = tier2Weapons;
			tierAmmo = tier2Ammo;
		} else if (newWave == 9) {
			tierWeapons = tier3Weapons;
			tierAmmo = tier3Ammo;
		} else if (newWave == 12) {
			tierWeapons = tier4Weapons;
			tierAmmo = tier4Ammo;
			tierHealth = tier1Health;
		} else {
			tierWeapons = tier5Weapons;
			tierAmmo = tier5Ammo;
			tierHealth = tier1Health;
		}

		for (int i = 0; i < weaponSpawn.Length; i++) {
			// Random.Range(0, 100) returns 0 to 99, so each weapon point stays empty with a 5 in
			// 100 chance; ammo and health points use 10 in 100.
			if (Random.Range (0, 100) < 5) {
				continue;
			}

			int weapon = tierWeapons [Random.Range (0, tierWeapons.Length)];
			string prefab = gameManager.ItemToPrefab (weapon);
			int ammo = 4;
			int maxAmmo = 6;

			// Per-weapon bounds for the value passed as InstantiateScenePrefab's third argument.
			// The integer Random.Range excludes the upper bound, so weapon 1 gets 8 to 14.
			switch (weapon) {
			case 1:
				ammo = 8;
				maxAmmo = 15;
				break;
			case 8:
				ammo = 4;
				maxAmmo = 7;
				break;
			case 15:
				ammo = 16;
				maxAmmo = 20;
				break;
			case 11:
				ammo = 2;
				maxAmmo = 4;
				break;
			case 37:
				ammo = 2;
				maxAmmo = 7;
				break;
			case 28:
				ammo = 7;
				maxAmmo = 9;
				break;
			case 32:
				ammo = 10;
				maxAmmo = 13;
				break;
			}

			gameManager.InstantiateScenePrefab (prefab, weaponSpawn[i].transform.position, Random.Range (ammo, maxAmmo), -1, false);
		}

		for (int i = 0; i < ammoSpawn.Length; i++) {
			if (Random.Range (0, 100) < 10) {
				continue;
			}

			int ammo = tierAmmo [Random.Range (0, tierAmmo.Length)];

			int ammoClipCount = 5;
			int ammoClipMaxCount = 10;

			// Per-ammo bounds picked the same way, with the upper bound excluded; for example,
			// ammo 2 gets 10 to 15.
			switch (ammo) {
			case 2:
				ammoClipCount = 10;
				ammoClipMaxCount = 16;
				break;
			case 9:
				ammoClipCount = 3;
				ammoClipMaxCount = 7;
				break;
			case 16:
				ammoClipCount = 16;
				ammoClipMaxCount = 25;
				break;
			case 12:
				ammoClipCount = 1;
				ammoClipMaxCount = 4;
				break;
			case 38:
				ammoClipCount = 2;
				ammoClipMaxCount = 7;
				break;
			}
				
			string prefab = gameManager.ItemToPrefab (ammo);
			gameManager.InstantiateScenePrefab (prefab, ammoSpawn[i].transform.position, Random.Range (ammoClipCount, ammoClipMaxCount), -1, false);
		}

		for (int i = 0; i < healthSpawn.Length; i++) {

			if (Random.Range (0, 100) < 10) {
				continue;
			}

			int health = tierHealth [Random.Range (0, tierHealth.Length)];

			string prefab = gameManager.ItemToPrefab (health);

			gameManager.InstantiateScenePrefab (prefab, healthSpawn[i].transform.position, -1, -1, false);

		}
	}

	/// <summary>
	/// Base 10 with 23 deaths gives 10 - 3 = 7. At an exact multiple of the base it reports the
	/// full base.
	/// </summary>
	public int GetRemainingEnemiesInWave()
	{
		return baseEnemiesInWave - deaths % baseEnemiesInWave;
	}

	/// <summary>
	/// Subtracts directly from maxSpawns, with no special case for the -1 that means no limit.
	/// </summary>
	public int GetRemainingEnemies()
	{
		return maxSpawns - deaths;
	}

	/// <summary>
	/// The order matters. The first item spawn and the victory stop come before the active check,
	/// and the client timer sync comes next. GetWave must run before the HUD and the intermission
	/// code. Spawning happens only after an intermission has ended.
	/// </summary>
	private void Update(){

		if (!gameManager.firstTimeSetupDone) {
			return;
		}

		// Clients never set firstItemSpawn, so they re-enter this check each frame and skip the
		// inner block.
		if (!firstItemSpawn && IsOnslaught ()) {
			if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) {
				OnslaughtItemSpawns (1);
				firstItemSpawn = true;
			}
		}

		if (gameManager != null && gameManager.victoryController != null && gameManager.victoryController.state == VictoryController.EndState.VICTORY) {
			enabled = false;
			return;
		}

		// Until a nonzero "mri" arrives, clients show the default 45 seconds; after that they
		// count down locally.
		if (!PhotonNetwork.offlineMode && !PhotonNetwork.isMasterClient && !intermissionTimerSynced) {
			// Online, not master client, and we haven't got the warmup time done yet.
			float syncedTimer = gameManager.GetRoomProperty<float> ("mri");

			if (syncedTimer != 0.0f && syncedTimer != 0) {
				intermissionTimer = syncedTimer;
				intermissionTimerSynced = true;
			} else {
				intermissionTimer = INTERMISSION_TIME;
			}
		}

		if (!activeSpawning) {
			return;
		}

		if (!PhotonNetwork.offlineMode && !PhotonNetwork.inRoom) {
			return;
		}

		if (gameManager.IsPaused ()) {
			return;
		}

		// Stays -1 outside Onslaught. The GetWave call here is what sends EndWave when deaths
		// cross a wave boundary.
		int wave = -1;
		if (IsOnslaught ()) {
			wave = GetWave ();
		}

		// The HUD text is rebuilt from scratch every frame, starting from the header or an empty
		// string.
		if (isHorde && displayOnHud) {
			
			if (hudHeader != string.Empty) {
				hordeText.text = hudHeader + "\n";
			} else {
				hordeText.text = string.Empty;
			}

			if (IsOnslaught () && displayWaveOnHud) {
				hordeText.text += "<color=white>Wave: </color>" + wave;
				if (intermissionTimer <= 0) {
					hordeText.text += "\n<color=white>Enemies Remaining: </color>" + GetRemainingEnemiesInWave();
				} else {
					hordeText.text += "\n<color=white>Enemies Remaining: </color>" + "N/A";
				}
			} else {
				// Once a horde's kills reach the cap, the counter is cleared instead of showing
				// zero or a negative number.
				if (isHorde && maxSpawns != -1 && deaths >= maxSpawns) {
					hordeText.text = string.Empty;
				} else {
					hordeText.text += "<color=white>Remaining Enemies: </color>" + GetRemainingEnemies ();
				}
			}

			if (IsOnslaught () && displayMoneyOnHud) {
				hordeText.text += "\n\n<color=green>Score</color>";

				if (PhotonNetwork.offlineMode) {
					hordeText.text += "\n<color=white>" + PhotonNetwork.player.name + ":</color> " + PhotonNetwork.player.GetScore ();
				} else {
					for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
						hordeText.text += "\n<color=white>" + PhotonNetwork.playerList[i].name + ":</color> " + PhotonNetwork.playerList[i].GetScore ();
					}
				}

			}

			if (IsOnslaught () && intermissionTimer > 0) {
				hordeText.text += "\n\n<color=orange>Prepare for the next wave!</color>";
				hordeText.text += "\n<color=white>Intermission:</color> " + intermissionTimer.ToString("0");
			}

		}

		// During an intermission this block ends the frame early, so no timed spawning happens.
		if (IsOnslaught () && intermissionTimer > 0) {

			intermissionTimer -= Time.deltaTime;

			if (intermissionTimer <= 0) {
				intermissionTimer = 0;
			}

			// Sync the intermission timer once per second
			if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient && wave < 2) {
				syncIntTimerTimer -= Time.deltaTime;
				if (syncIntTimerTimer <= 0) {
					gameManager.SetRoomProperty<float> ("mri", intermissionTimer);
					syncIntTimerTimer = 1;
				}
			}

			// The timer was clamped to 0 above, so the next frame fails the outer check and
			// NextWave is sent only once.
			if (intermissionTimer <= 0) {

				if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) {
					photonView.RPC ("NextWave", PhotonTargets.All, wave);
				}
			}

			// Return
			return;
		}

		// Past this point only the master spawns. Offline, PhotonNetwork reports the local player
		// as master.
		if (!PhotonNetwork.isMasterClient) {
			return;
		}

		// Horde ends when kills reach the cap; other spawners end once enough have been spawned,
		// whether or not they have died.
		if (isHorde && maxSpawns != -1 && deaths >= maxSpawns) {
			EndSpawn ();
			return;
		}

		if (!isHorde && maxSpawns != -1 && numSpawns >= maxSpawns) {
			EndSpawn ();
			return;
		}
			

		spawnTimer -= Time.deltaTime;

		if (spawnTimer <= 0) {
			
			// Outside Onslaught and horde, the bonus stretches the gap. For example, NORMAL
			// offline adds 10 + 6, giving 60 + 16 = 76 seconds. Onslaught and horde subtract 7.5,
			// giving 52.5 seconds.
			float bonusTime = 0.0f;

			if (!IsOnslaught () && !isHorde) {

				// There should be a better dynamic difficulty scoring method for multiplayer, but take the path of least resistance for now and give some free time.
				if (gameManager.gameDifficulty == Difficulty.NORMAL) {
					if (Debug.isDebugBuild) {
						Debug.Log ("We're on normal. Adding a lot of bonus time.");
					}
					bonusTime = 10.0f;
				} else if (gameManager.gameDifficulty == Difficulty.HARD) {
					if (Debug.isDebugBuild) {
						Debug.Log ("Were on hard. Adding a little bit of bonus time.");
					}
					bonusTime = 6.0f;
				}

				// Free time for just 1 player.
				// We can make this free time into a skill-based decision optimizing speed vs precision.
				// Although a preferred idea might be to have the final balance results measured on Medium instead of either Normal or Hard.
				if (PhotonNetwork.offlineMode) {
					if (Debug.isDebugBuild) {
						Debug.Log ("We're in single player, so we get some bonus time from that as well.");
					}
					bonusTime += 6.0f;
				} else if (PhotonNetwork.playerList.Length == 2) {
					bonusTime += 9.0f;
				} else if (PhotonNetwork.playerList.Length == 3) {
					bonusTime += 11.0f;
				} else if (PhotonNetwork.playerList.Length == 4) {
					bonusTime += 14.0f;
				}

			} else {
				// In Horde mode, we want monsters to spawn early into the wave and ramp up with time
				bonusTime = -7.5f;
			}


			spawnTimer = timeBetweenSpawns + bonusTime;

			// Outside Onslaught spawnsThisWave stays 0, so this only limits Onslaught waves.
			if (spawnsThisWave < baseEnemiesInWave) {
				for (int i = 0; i < monstersToSpawn; i++) {
					// Once the cap is reached, the remaining iterations do nothing. Spawns that
					// SpawnEnemy refuses are not counted.
					if (maxSpawns != -1 && numSpawns >= maxSpawns) {
						continue;
					}
					if (SpawnEnemy ()) {
						numSpawns++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs on every client. Each client adds the clear bonus to its own score, restarts its 45
	/// second intermission and shows the alerts. Only the master or offline game kills enemies,
	/// resets spawnTimer and restocks items.
	/// </summary>
	[PunRPC]
	public void EndWave(int deaths, int newWave, int previousWave)
	{
		if (!IsOnslaught ()) {
			return;
		}

		// The clear bonus is 10 + newWave * waveBonus. For example, wave 7 gives 10 + 7 * 5 = 45,
		// and any wave below 6 gives 10.
		int waveBonus = 0;
		if (newWave < 6) {
			waveBonus = 0;
		} else if (newWave < 11) {
			waveBonus = 5;
		} else if (newWave < 16) {
			waveBonus = 10;
		} else if (newWave < 21) {
			waveBonus = 15;
		} else if (newWave < 26) {
			waveBonus = 20;
		} else if (newWave < 31) {
			waveBonus = 22;
		} else {
			waveBonus = 23;
		}

		int cash = 10 + (newWave * waveBonus);

		if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) {
			gameManager.photonView.RPC ("UpdateObjectiveText", PhotonTargets.All, "Prepare For Next Wave");
		}

		PhotonNetwork.player.AddScore (cash);

		gameManager.PlayWaveEndSound ();
		ambientRain.FadeVolumeOut ();

		intermissionTimer = INTERMISSION_TIME;
		spawnsThisWave = 0;

		// Items are restocked on waves 3, 6, 9 and so on, matching the pool breakpoints in
		// OnslaughtItemSpawns.
		bool replenishItems = newWave % 3 == 0;

		if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) {

			// Kill all monsters instantly.
			GameObject[] undeadList = GameObject.FindGameObjectsWithTag ("Zombie");
			// Lethal damage is dealt, rather than destroying the objects, so the normal death path
			// plays. The hit point is raised 1.3 units above each enemy's position.
			if (undeadList != null) {
				for (int i = 0; i < undeadList.Length; i++) {
					if (undeadList [i] == null) {
						continue;
					}

					Opsive.ThirdPersonController.CharacterHealth charHealth = undeadList [i].GetComponent<Opsive.ThirdPersonController.CharacterHealth> ();
					if (charHealth != null && charHealth.CurrentHealth > 0) {

						// We want to riddle them good. So that we play a sound, etc.
						charHealth.Damage (9999, undeadList [i].transform.position + new Vector3 (0, 1.3f, 0), Vector3.zero);

					}
				}
			}

			// Don't accidently spawn a bunch of enemies before we give a brief wave delay period that helps players set up for the next wave.
			spawnTimer = 2.0f;

			if (replenishItems) {
				OnslaughtItemSpawns (newWave);
			}
		}

		middleAlert.FadeIn ("Wave " + previousWave.ToString () + " Cleared!", 4.5f);
		string intermissionText = "Prepare for the next wave!\nClear Bonus: " + cash;

		if (replenishItems) {
			intermissionText += "\n<color=yellow>Items Replenished!</color>";
		}

		middleAlertTiny.FadeIn (intermissionText, 4.5f);

		// Award xp for wave clear
		if (xpSystem != null) {

			// XP uses the local player's current health, or 0 when there is no local player.
			int playerHealth = 0;
			if (gameManager != null && gameManager.curPlayer != null) {
				playerHealth = gameManager.curPlayer.player.health;
			}

			int xpForWaveClear = xpSystem.AwardXPForWaveClear (gameManager.gameCharacter, gameManager.gameDifficulty, newWave, playerHealth);
			gameManager.EarnedXP (xpForWaveClear, false);
		}

		// When the new wave beats the stored best, the stat is raised by one, not set to newWave.
		if (gameManager.GetSteamStats () != null) {
			int maxWaveSur = gameManager.GetSteamStats ().GetStatValue (Stats.STAT_MAX_WAVE);

			if (newWave > maxWaveSur) {
				gameManager.GetSteamStats ().IncrementStat (Stats.STAT_MAX_WAVE, 1, true);
			}
		}

		// The master already updated prevWave inside GetWave. Clients copy the new wave so their
		// own GetWave calls see no change.
		if (!PhotonNetwork.isMasterClient) {
			prevWave = newWave;
		}
	}

	/// <summary>
	/// Runs on every client. It ends the intermission, shows the wave banner and plays effects. The
	/// master or offline game also spawns bosses on waves 2, 5, 8 and so on up to 29.
	/// </summary>
	[PunRPC]
	public void NextWave(int curWave)
	{
		intermissionTimer = 0;
		middleAlert.FadeIn ("Begin Wave " + curWave.ToString() +"!", 4.5f);

		string displayWave = "Survive!";
		switch (curWave) {
		case 1:
			displayWave = "Warm Up";
			break;
		case 2:
			displayWave = "Fair Fight";
			break;
		case 3:
			displayWave = "Getting Heated";
			break;
		case 4:
			displayWave = "Decaying Foes";
			break;
		case 5:
			displayWave = "Seriously Brutal";
			break;
		case 6:
			displayWave = "Faster. Stronger.";
			break;
		case 7:
			displayWave = "A Key Advantage";
			break;
		case 8:
			displayWave = "Quit Now";
			break;
		case 9:
			displayWave = "Last Chance...";
			break;
		case 10:
			displayWave = "Hellstorm!";
			break;
		case 11:
			displayWave = "Still Alive, Huh?";
			break;
		case 12:
			displayWave = "Well... We'll see...";
			break;
		case 13:
			displayWave = "Why Aren't You Dead?";
			break;
		case 14:
			displayWave = "Honestly...";
			break;
		case 15:
			displayWave = "Perish!";
			break;
		case 16:
			displayWave = "Fine, How About This!?";
			break;
		case 17:
			displayWave = "I've Had My Fill Of You!";
			break;
		case 18:
			displayWave = "This One Is Impossible!";
			break;
		case 19:
			displayWave = "Running Low?";
			break;
		case 20:
			displayWave = "Almost Finished...";
			break;
		case 21:
			displayWave = "Final Boss?";
			break;
		case 22:
			displayWave = "Hahahahahaha...";
			break;
		case 23:
			displayWave = "Ha Ha...";
			break;
		case 24:
			displayWave = "Ridiculous. JUST DIE ALREADY!";
			break;
		default:
			displayWave = "...";
			break;
		}

		if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) {
			gameManager.photonView.RPC ("UpdateObjectiveText", PhotonTargets.All, "Survive");
		}

		ambientRain.FadeVolumeIn ();
		gameManager.PlayWaveStartSound ();

		bool spawnBoss = false;
		if (curWave == 2 || curWave == 5 || curWave == 8 || curWave == 11 || curWave == 14 || curWave == 17 || curWave == 20 || curWave == 23 || curWave == 26 || curWave == 29) {
			spawnBoss = true;
		}

		// Boss spawns go through SpawnEnemy, so they need a free slot and room in the wave's spawn
		// quota, and they count toward spawnsThisWave. Their health and speed overrides only take
		// effect when useAutoTierSpawns is set.
		if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) {
			if (spawnBoss) {
				switch (curWave) {
				case 27:
					// Manual handling
					break;
				case 28:
					// Manual handling
					break;
				// Outside the "Care" scene there is an even chance of the five-enemy group;
				// otherwise, and always on "Care", two of id 25 spawn.
				case 2:
					// Two options
					if (SceneManager.GetActiveScene ().name != "Care" && Random.Range (0, 2) == 0) {
						// Wall Crawler, Thin Crawler, Moo, Spitter, Mighty Crawler
						SpawnEnemy (17, 1000, 9);
						SpawnEnemy (13, 1000, 9);
						SpawnEnemy (9, 1000, 9);
						SpawnEnemy (15, 1000, 9);
						SpawnEnemy (11, 1000, 9);
					} else {
						SpawnEnemy (25, 1750, 9);
						SpawnEnemy (25, 1750, 9);
					}
					break;
				case 5:
					SpawnEnemy (26, 2250, 8);
					SpawnEnemy (26, 2250, 8);
					break;
				case 8:
					SpawnEnemy (7, 2500, 7);
					SpawnEnemy (7, 2500, 7);
					break;
				case 11:
					SpawnEnemy (29, 3000, 8);
					SpawnEnemy (29, 3000, 8);
					break;
				case 14:
					SpawnEnemy (31, 2500, 7);
					SpawnEnemy (19, 2500, 7);
					SpawnEnemy (19, 2500, 7);
					break;
				case 17:
					SpawnEnemy (31, 5000, 6);
					SpawnEnemy (29, 2000, 6);
					break;
				case 20:
					SpawnEnemy (19, 5000, 6);
					SpawnEnemy (19, 5000, 6);
					break;
				case 23:
					SpawnEnemy (25, 3000, 7);
					SpawnEnemy (15, 3000, 6);
					SpawnEnemy (7, 3000, 7);
					break;
				case 26:
					SpawnEnemy (25, 4000, 7);
					SpawnEnemy (15, 4000, 6);
					SpawnEnemy (7, 4000, 7);
					SpawnEnemy (29, 3000, 8);
					SpawnEnemy (31, 2000, 8);
					break;
				case 29:
					SpawnEnemy (31, 12000, 5);
					break;
				default:
					break;
				}
			}
		}

		if (spawnBoss) {
			displayWave += "\n<color=red>Boss Wave</color>";
		}

		middleAlertTiny.FadeIn (displayWave, 4.5f);
	}
		

	private bool IsExperiments(){

		if (sceneName == "Sunken" || sceneName == "Garage" || sceneName == "Torrid" || sceneName == "Clear" || sceneName == "Depths") {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Onslaught behaviour (waves, intermissions, item restocks) turns on purely from the level
	/// name read in Awake.
	/// </summary>
	private bool IsOnslaught()
	{
		if (sceneName == "Lab" || sceneName == "Lyceum" || sceneName == "Inferno" || sceneName == "Care" || sceneName == "Prison2" || sceneName == "Triage" ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only the master or offline game reacts, and the RPC turns spawning on for every client at
	/// once.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collision){

		if (!PhotonNetwork.isMasterClient && !PhotonNetwork.offlineMode) {
			return;
		}

		if (collision.gameObject.tag == "Player") {
			// Start spawning as the player enters the trigger area
			if (!activeSpawning && spawnOnEntry) {
				photonView.RPC ("ChangeActiveState", PhotonTargets.All, true);
			}
		}

	}

	private void OnTriggerExit2D(Collider2D collision){

		if (!PhotonNetwork.isMasterClient && !PhotonNetwork.offlineMode) {
			return;
		}

		if (collision.gameObject.tag == "Player") {
		}
	}

	// Returns if we spawned successfully
	private bool SpawnEnemy(int overrideEnemy = -1, int overrideHealth = -1, int overrideSpeed = -1)
	{

		if (!PhotonNetwork.isMasterClient && !PhotonNetwork.offlineMode) {
			return false;
		}

		if (IsOnslaught () && spawnsThisWave >= baseEnemiesInWave) {
			return false;
		}

		int spawnIndex = -1;

		for (int i = 0; i < currentSpawns.Length; i++) {
			if (currentSpawns [i] == null) {
				spawnIndex = i;
				break;
			}
		}

		if (spawnIndex == -1) {
			// No space
			return false;
		}

		playersComp = FindObjectsOfType<Player>();

		if (playersComp == null || playersComp.Length <= 0) {
			return false;
		}

		// When the list is empty or null and there is no override, enemyID stays at 1.
		int[] tierList = monsterList;
		int enemyID = 1;

		if (useAutoTierSpawns) {
			int wave = GetWave();

			switch (wave) {
			case 0: case 1: case 2:
				tierList = tier0;
				break;
			case 3: case 4:
				tierList = tier1;
				break;
			case 5: case 6:
				tierList = tier2;
				break;
			case 7: case 8: case 9:
				tierList = tier3;
				break;
			case 10: case 11: case 12:
				tierList = tier4;
				break;
			case 13: case 14: case 15:
				tierList = tier5;
				break;
			case 16: case 17: case 18:
				tierList = tier6;
				break;
			case 19: case 20: case 21:
				tierList = tier7;
				break;
			default:
				tierList = tier8;
				break;
			}

			if (tierList == null || tierList.Length == 0) {
				tierList = tier8;
			}
		}

		if (overrideEnemy == -1) {
			if (tierList != null && tierList.Length > 0) {
				enemyID = tierList[Random.Range(0, tierList.Length)];
			}

			// On the "Care" scene, five listed ids are swapped for one of 5, 1 or 3, each with an
			// even chance.
			if (SceneManager.GetActiveScene ().name == "Care") {

				if (enemyID == 17 || enemyID == 13 || enemyID == 11 || enemyID == 15 || enemyID == 9) {
					
					if (Debug.isDebugBuild) {
						Debug.Log ("City doesn't allow crawlers! Replacing with a new monster!");
					}

					int randomNormal = Random.Range (0, 3);

					// Assuming normal, hard, v. hard are in that order in ids
					if (randomNormal == 0) {
						enemyID = 5;
					} else if (randomNormal == 1) {
						enemyID = 1;
					} else {
						enemyID = 3;
					}

				}

			}

		} else {
			enemyID = overrideEnemy;
		}

		string selectedMonster = gameManager.EnemyToPrefab(enemyID);
		// A random player is the reference point. Spawn points are sorted nearest first, and the
		// first one with no "Player" or "Zombie" collider within 15 units on the Players, Enemies
		// or Bot layers is used.
		GameObject playerSeek = playersComp[Random.Range(0, playersComp.Length)].gameObject;

		// Determine Spawn Area
		spawnLocations.Sort((a, b) => ((Vector3.Distance(playerSeek.transform.position, a.transform.position)).CompareTo(Vector3.Distance(playerSeek.transform.position, b.transform.position))));
		Vector3 spawnPoint = spawnLocations [0].transform.position;

		if (spawnLocations != null && spawnLocations.Count > 0) {
			for (int i = 0; i < spawnLocations.Count; i++) {
				bool spotClear = true;

				spawnPoint = spawnLocations [i].transform.position;

				int playersLayer = 1 << LayerMask.NameToLayer ("Players");
				int enemyLayer = 1 << LayerMask.NameToLayer ("Enemies");
				int botLayer = 1 << LayerMask.NameToLayer ("Bot");

				int finalMask = playersLayer | enemyLayer | botLayer;

				Collider[] colliders = Physics.OverlapSphere (spawnPoint, 15.0f, finalMask);

				for (int c = 0; c < colliders.Length; c++) {
					if (colliders [c].gameObject.tag == "Player" || colliders [c].gameObject.tag == "Zombie") {
						spotClear = false;

						if (Debug.isDebugBuild) {
							Debug.Log ("Player within spawn radius. Can't use this one.");
						}

						break;
					}
				}

				// If no point is clear, the loop ends with spawnPoint at the last, farthest
				// location.
				if (spotClear) {
					break;
				}

			}
		}
			
		// Spawn Enemy
		GameObject enemy = null;

		if (useAutoTierSpawns) {
			int wave = GetWave();

			int health = -1;
			int speed = -1;

			// Per-wave health and speed values. A value of -1 is passed when the wave sets none,
			// as wave 2 does for speed.
			switch (wave) {
			case 0: case 1:
				health = -1;
				speed = -1;
				break;
			case 2:
				health = 10;
				break;
			case 3:
				health = 10;
				speed = 10;
				break;
			case 4:
				health = 10;
				speed = 9;
				break;
			case 5:
				health = 9;
				speed = 9;
				break;
			case 6:
				health = 9;
				speed = 9;
				break;
			case 7:
				health = 9;
				speed = 8;
				break;
			case 8:
				health = 8;
				speed = 8;
				break;
			case 9:
				health = 8;
				speed = 8;
				break;
			case 10:
				health = 7;
				speed = 7;
				break;
			case 11:
				health = 7;
				speed = 8;
				break;
			case 12:
				health = 6;
				speed = 8;
				break;
			case 13:
				health = 6;
				speed = 7;
				break;
			case 14:
				health = 4;
				speed = 7;
				break;
			case 15:
				health = 4;
				speed = 7;
				break;
			case 16:
				health = 3;
				speed = 7;
				break;
			case 17:
				health = 3;
				speed = 7;
				break;
			case 18:
				health = 2;
				speed = 7;
				break;
			case 19:
				health = 2;
				speed = 6;
				break;
			case 20:
				health = 2;
				speed = 6;
				break;
			case 21:
				health = 2;
				speed = 6;
				break;
			default:
				health = 1;
				speed = 6;
				break;
			}

			if (Debug.isDebugBuild) {
				Debug.Log ("Spawned Monster + " + selectedMonster + " at: " + spawnPoint);
			}

			if (overrideHealth != -1) {
				health = overrideHealth;
			}

			if (overrideSpeed != -1) {
				speed = overrideSpeed;
			}

			enemy = gameManager.InstantiateScenePrefab (selectedMonster, spawnPoint, health, speed, true);

		} else {
			enemy = gameManager.InstantiateScenePrefab (selectedMonster, spawnPoint, -1, -1, true);
		}
			

		currentSpawns[spawnIndex] = enemy;

		if (IsOnslaught()) {
			spawnsThisWave++;
		}

		if (Debug.isDebugBuild) {
			Debug.Log ("MonsterSpawn : SpawnEnemy() - Spawned " + selectedMonster + " from a monster spawn.");
		}

		return true;
	}

	/// <summary>
	/// Runs on the master or offline only. It clears the horde HUD everywhere, updates the
	/// objective when it differs, and network-destroys each object in destroyOnSuccess and then
	/// this spawner.
	/// </summary>
	public void EndSpawn(){

		if (!PhotonNetwork.offlineMode && !PhotonNetwork.isMasterClient) {
			return;
		}

		if (isHorde && displayOnHud) {
			// Horde related HUD
			photonView.RPC ("RemoveHudCounter", PhotonTargets.All);
		}

		if (objectiveText != string.Empty && gameManager.objectiveText.text != objectiveText) {
			gameManager.photonView.RPC ("UpdateObjectiveText", PhotonTargets.All, objectiveText);
		}

		for (int i = 0; i < destroyOnSuccess.Length; i++) {
			PhotonNetwork.Destroy (destroyOnSuccess [i]);
		}
			
		PhotonNetwork.Destroy (gameObject);

	}

	[PunRPC]
	public void RemoveHudCounter()
	{
		// Clears the counter on each client. Update rewrites it next frame while this spawner
		// still exists and is active.
		hordeText.text = string.Empty;
	}

	[PunRPC]
	public void ChangeActiveState(bool state)
	{
		// Set through the RPC, so every client agrees on whether this spawner is running.
		activeSpawning = state;
	}
}
