/*
 * At start, deactivates its own GameObject unless the GameManager reports Onslaught mode or the
 * active scene is named "Torrid". If no GameManager is found, the object stays active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IsOnslaughtMode : MonoBehaviour
{
    GameManager gameManager;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();

        if (gameManager != null)
        {
            if (gameManager.IsOnslaught() == false)
            {
                if (SceneManager.GetActiveScene().name != "Torrid")
                    gameObject.SetActive(false);
            }
        }
    }

}
