/*
 * Removes a covering sprite once the local player enters its trigger: the trigger sets a flag,
 * then Update lowers alpha each frame and destroys the object at zero.
 */
using UnityEngine;

public class RoomFadeIn : MonoBehaviour {
    public const float FADE_IN_SPEED = 0.8f;
    private SpriteRenderer sprite;
    private bool fadeIn;

    private void Start() {
        sprite = GetComponent<SpriteRenderer>();
    }

    private void Update() {
        if (!fadeIn) return;
        // At 0.8 per second, a fully opaque sprite (alpha 1) reaches zero after 1.25 seconds.
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - FADE_IN_SPEED * Time.deltaTime);
        if (sprite.color.a <= 0) {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (fadeIn) return;
        if (collision.gameObject.tag == "Player") {
            // Online, only the locally owned player starts the fade.
            if (PhotonNetwork.offlineMode || collision.gameObject.GetComponent<PhotonView>().isMine) {
                fadeIn = true;
            }
        }
    }
}
