/*
 * Tilts this object's local X rotation to show a character's aim lean, and keeps remote copies in
 * step over Photon. The owning client copies the controller's outbreakAim into a player property
 * when it changes. Other clients read that property from the view's owner every frame. LateUpdate
 * then eases the pitch toward a limit or back to zero. On death it levels the pitch and disables
 * itself.
 */
using UnityEngine;
using Opsive.ThirdPersonController;

public class OB3DRotateAim : MonoBehaviour {
	private GameManager gameManager;
	private RigidbodyCharacterController rbcc;
	private CharacterHealth health;
	private const float SPEED = 120.0f;
	/// <summary>
	/// Accumulated pitch in degrees; only X is changed, and it starts from the pose read in Awake.
	/// </summary>
	private Vector3 lastRot = new Vector3(0f, 0f, 0f);
	private const float maxAngle = 25.0f;
	private const float maxNegAngle = -10.0f;
	private PhotonView photonView;
	private PhotonPlayer owner;
	private int obAim = 0; // 0 for stopping in the middle, 1 for aiming negative, 2 for aiming positive

	void Awake() {
		gameManager = FindObjectOfType<GameManager> ();
		photonView = GetComponent<PhotonView> ();
		rbcc = transform.root.GetComponent<RigidbodyCharacterController> ();
		health = transform.root.GetComponent<CharacterHealth> ();
		lastRot = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
		owner = photonView.owner;
	}

	void LateUpdate () {
		if (photonView == null) return;
		if (photonView.isMine) {
			if (obAim != rbcc.outbreakAim) {
				obAim = rbcc.outbreakAim;
				// Sending only on change avoids setting the player property every frame.
				gameManager.SetPlayerProperty ("obaim", rbcc.outbreakAim);
			}
		} else {
			if (owner != null && owner.customProperties.ContainsKey("obaim")) {
				obAim = (int)owner.customProperties ["obaim"];
				// Values outside 0 to 2 fall back to 0, which eases the lean back to neutral.
				if (obAim < 0 || obAim > 2) {
					obAim = 0;
				}
			}
		}

		// Don't update position if we're dead.
		if (health.CurrentHealth <= 0f) {
			Vector3 euler = new Vector3 (0f, transform.localEulerAngles.y, transform.localEulerAngles.z);
			transform.localRotation = Quaternion.Euler (euler);
			enabled = false;
			return;
		}

		// Update the lean amount.
		if (obAim == 1) {
			if (lastRot.x > maxNegAngle) {
				// Leaning down moves at half speed, 60 degrees per second, so a 0.02 s frame moves
				// it 1.2 degrees.
				lastRot -= new Vector3 (SPEED * 0.50f * Time.deltaTime, 0f, 0f);
			} else {
				lastRot.x = maxNegAngle;
			}
			transform.localRotation = Quaternion.Euler (lastRot);
		} else if (obAim == 2) {
			if (lastRot.x < maxAngle) {
				lastRot += new Vector3 (SPEED * Time.deltaTime, 0f, 0f);
			} else {
				lastRot.x = maxAngle;
			}
			transform.localRotation = Quaternion.Euler (lastRot);
		} else if (lastRot.x != 0.0f) {
			
			if (lastRot.x > 0f) {
				lastRot.x -= SPEED * Time.deltaTime;
				if (lastRot.x < 0) {
					lastRot.x = 0f;
				}
			} else if (lastRot.x < 0) {
				lastRot.x += SPEED * Time.deltaTime;
				if (lastRot.x > 0) {
					lastRot.x = 0f;
				}
			}

			transform.localRotation = Quaternion.Euler (lastRot);
		}
	}
}
