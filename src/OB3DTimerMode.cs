/*
 * Runs a networked countdown. Once the GameManager finishes first-time setup, the master client,
 * or the only client when offline, sends StartTimer to all clients. Each client then runs its own
 * coroutine that subtracts one second per second and refreshes the HUD. AddTime, also an RPC,
 * shifts the remaining time and flashes a gain or penalty message. If time runs out before the
 * victory controller reaches an end state, the local player takes 9999 damage. Awake must run
 * first because it assigns the text references used by every other method.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class OB3DTimerMode : MonoBehaviour
{
    GameManager gameManager;
    public PhotonView photonView;
    Text playerHordeText;
    OB3DUpdateTextAndFadeOut playerLocationEnterText;

    /// <summary>
    /// The countdown starts at 250 seconds, or at 80 when Awake finds the active scene is named
    /// "Clear".
    /// </summary>
    float timer = 250f;
    bool timerRunning = false;

    void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        photonView = GetComponent<PhotonView>();
        // Both HUD objects must exist and be active when Awake runs. If either is missing, Find
        // returns null and the chained GetComponent call throws.
        playerHordeText = GameObject.Find("PlayerHordeText").GetComponent<Text>();
        playerHordeText.fontSize = 38;
        playerLocationEnterText = GameObject.Find("PlayerLocationEnterText").GetComponent<OB3DUpdateTextAndFadeOut>();
        playerLocationEnterText.text.fontSize = 60;

        if (SceneManager.GetActiveScene().name == "Clear")
        {
            if (Debug.isDebugBuild)
                Debug.Log("Changing timer for Clear scenario");

            timer = 80f;
        }
    }

    void Update()
    {
        // timerRunning is set locally right after the RPC is sent, so the master sends it only
        // once. The other clients set the flag inside StartTimer.
        if (!timerRunning && gameManager.firstTimeSetupDone)
        {
            if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient)
            {
                // PhotonTargets.All includes the sender, so the master client starts its own
                // coroutine through this same RPC.
                photonView.RPC("StartTimer", PhotonTargets.All);
                timerRunning = true;
            }
        }
    }


    [PunRPC]
    public void StartTimer()
    {
        timerRunning = true;
        StartCoroutine(TimerLogic());
    }

    [PunRPC]
    public void AddTime(float time)
    {
        // Returning early on zero prevents a "+0sec" or "0sec penalty" message.
        if (time == 0f)
            return;

        timer += time;
        UpdateEarnText(time);
    }

    public void UpdateEarnText(float time)
    {
        UpdateHudText();

        // For example, AddTime(10) shows a green "+10sec gained!" and AddTime(-5) shows a red
        // "-5sec penalty!". The minus sign comes from ToString.
        if (time > 0f)
        {
            playerLocationEnterText.text.color = Color.green;
            playerLocationEnterText.Refresh("+" + time.ToString() + "sec gained!");
        }
        else
        {
            playerLocationEnterText.text.color = Color.red;
            playerLocationEnterText.Refresh(time.ToString() + "sec penalty!");
        }
    }

    public void UpdateHudText()
    {
        string colorString = "<color=green>";
        // The red check comes first, so 30 or below shows red, 31 to 60 shows yellow, and above 60
        // shows green.
        if (timer <= 30f)
        {
            colorString = "<color=red>";
        }
        else if (timer <= 60f)
        {
            colorString = "<color=yellow>";
        }

        playerHordeText.text = "<color=orange>剩余时间：</color>" + colorString + timer.ToString() + "</color> <color=white>秒</color>";
    }

    IEnumerator TimerLogic()
    {
        if (playerHordeText.gameObject.GetActive() == false)
        {
            playerHordeText.gameObject.SetActive(true);
        }

        if (playerHordeText.enabled == false)
            playerHordeText.enabled = true;

        // Each pass waits one second. While paused, the timer does not go down. The loop ends at
        // zero or once the victory controller has an end state.
        while (timer > 0f && gameManager.victoryController.state == VictoryController.EndState.NONE)
        {
            if (gameManager.IsPaused())
            {
                yield return new WaitForSeconds(1f);
                continue;
            }

            timer--;
            UpdateHudText();
            yield return new WaitForSeconds(1f);
        }

        // The loop also exits when an end state is set, so damage is applied only when the timer
        // reaches zero with no end state.
        if (gameManager.victoryController.state == VictoryController.EndState.NONE)
        {
            if (gameManager.curPlayer != null)
            {
                gameManager.curPlayer.TakeDamage(9999, false);
            }
        }

        yield return null;
    }

}
