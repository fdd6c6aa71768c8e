using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// A script for the main menu that checks if the player has access to something or not.
/// If the stats dont match then the object will be not interactable.
/// Debug is always interactable, so you can always select everything in debug mode.
/// </summary>
public class StatRequiredToEnable : MonoBehaviour {
    private GameManager gameManager;
    public int[] stats;
    public int[] values;

    private SteamStatsAndAchievements steamStats; 

    // Use this for initialization
    void Start () {
        
        // Debug builds skip every check, leaving the button as set in the scene.
        if (Debug.isDebugBuild)
        {
            return;
        }



        gameManager = FindObjectOfType<GameManager>();
        Button button = GetComponent<Button>();

        button.interactable = true;

        GameObject steam;
        // Without a SteamStatsAndAchievements object the button stays interactable.
        if ((steam = GameObject.Find("SteamStatsAndAchievements")) != null)
        {
            steamStats = steam.GetComponent<SteamStatsAndAchievements>();

            // values[i] is the threshold for stats[i], so values must be at least as long as
            // stats; any stat below its threshold disables the button.
            for (int i = 0; i < stats.Length; i++)
            {
                if (steamStats.GetStatValue(stats[i]) < values[i])
                {
                    button.interactable = false;
                    break;
                }
            }

            

        }
    }
}
