/*
 * A networked barrier that only takes damage from contact with objects tagged "Zombie". Each hit
 * removes 25 health and starts a cooldown whose length depends on difficulty. The barrier is
 * destroyed when health runs out or its lifetime expires. Damage, timers and destruction run only
 * on the owning client, while the opacity pulse runs everywhere. Smoke and explosion effects are
 * spawned on all clients through the GameManager's photonView RPC.
 */
using UnityEngine;

public class Blocker : MonoBehaviour
{

    #region Variables

    private PhotonView photonView;
    private GameManager gameManager;
    private SpriteRenderer sprite;

    public int health = 100;
    public float timeToLive = 20;
    /// <summary>
    /// Counts down in Update; while above zero, all damage is ignored.
    /// </summary>
    private float damageTimeout = 0;
    public const float HIT_TIMEOUT_NORMAL = 3f;
    public const float HIT_TIMEOUT_HARD = 2.5f;
    public const float HIT_TIMEOUT_BIOHAZARD = 2.25f;
    private bool increaseSpriteOpacity = false;

    #endregion
    // Use this for initialization
    void Start()
    {
        gameManager = GameObject.Find("GameScripts").GetComponent<GameManager>();
        photonView = GetComponent<PhotonView>();
        sprite = GetComponent<SpriteRenderer>();

        // Gives 75 health unless the game is on NORMAL or the character is 6, so three hits
        // instead of four destroy it.
        if(gameManager.gameDifficulty != Difficulty.NORMAL && gameManager.gameCharacter != 6)
        {
            health = 75;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (!increaseSpriteOpacity)
        {
            // Alpha falls at 0.7 per second to 0.65, then rises back to 1, which takes about half
            // a second each way.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - (.7f * Time.deltaTime));
            if (sprite.color.a <= .65f)
            {
                increaseSpriteOpacity = true;
            }
        }
        else
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a + (.7f * Time.deltaTime));
            if (sprite.color.a >= 1)
            {
                increaseSpriteOpacity = false;
            }
        }

        // Everything below runs only on the owner, so other clients only show the pulse.
        if (!photonView.isMine) return;

        if(damageTimeout > 0)
        {
            damageTimeout -= Time.deltaTime;
        }

        if (health <= 0)
            DestroyMe();

        if(timeToLive > 0)
        {
            timeToLive -= Time.deltaTime;
            if (photonView.isMine && timeToLive <= 0)
                DestroyMe();
        }

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!photonView.isMine) return;

        if (collision.gameObject.tag != "Zombie") return;
        if (damageTimeout > 0) return;

        InflictDamage();
    }

    /// <summary>
    /// Repeats the damage each time the cooldown expires while a zombie stays in contact; on HARD
    /// that is a hit every 2.5 seconds.
    /// </summary>
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (!photonView.isMine) return;

        if (collision.gameObject.tag != "Zombie") return;
        if (damageTimeout > 0) return;

        InflictDamage();
    }

    public void InflictDamage() {

        if (!photonView.isMine) return;
        if (damageTimeout > 0) return;

        // At 100 health, the fourth hit reaches zero, and the next Update on the owner destroys
        // the barrier.
        health -= 25;
        if (gameManager.gameDifficulty == Difficulty.NORMAL)
        {
            damageTimeout = HIT_TIMEOUT_NORMAL;
        }
        else if(gameManager.gameDifficulty == Difficulty.HARD)
        {
            damageTimeout = HIT_TIMEOUT_HARD;
        }
        else if(gameManager.gameDifficulty == Difficulty.BIOHAZARD)
        {
            damageTimeout = HIT_TIMEOUT_BIOHAZARD;
        }
        else
        {
            damageTimeout = HIT_TIMEOUT_NORMAL;
        }

        gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All, new object[] { "Effect Smoke", transform.position, transform.rotation });
    }

    public void DestroyMe() {

        if (!photonView.isMine) return;

        gameManager.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All, new object[] { "Effect Explosion", transform.position, transform.rotation });
        // Removes the object on every client, which is why only the owner may call it.
        PhotonNetwork.Destroy(gameObject);
    }
}
