/*
 * Plays a hit reaction by sweeping the object's local rotation out to an angle and back to zero in
 * a coroutine. RequestHitReaction, callable by RPC, refuses while a reaction runs or when health
 * is missing or zero. Otherwise it sets lockHit and starts ProcessHitReaction, which clears
 * lockHit after both sweeps. Players tilt on local x by a fixed 30 degrees, while others tilt on
 * local z by 40.5 plus a random extra that grows with damage. LateUpdate stops any reaction and
 * disables the component once health is missing or zero.
 */
using UnityEngine;
using System.Collections;

public class OB3DHitReaction : MonoBehaviour {
    GameManager gameManager;

    /// <summary>
    /// Sweep rate in degrees per second. Example: 40.5 degrees takes about 0.34 s each way.
    /// </summary>
    const float SPEED = 120f;
    const float maxAngle = 40.5f;

    bool lockHit = false;

    public bool player = false;

    public Opsive.ThirdPersonController.RigidbodyCharacterController rbcc;
    public Opsive.ThirdPersonController.CharacterHealth health;

    /// <summary>
    /// Working Euler angles for the sweep, written back to the transform each frame.
    /// </summary>
    Vector3 lastRot = new Vector3(0,0,0);

    private void Awake() {
        gameManager = GameObject.FindObjectOfType<GameManager>();
        lastRot = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
    }

    /// <summary>
    /// Returns true only when a reaction starts. The forwards argument is replaced by a random
    /// choice inside the coroutine.
    /// </summary>
    [PunRPC]
    public bool RequestHitReaction(bool forwards, float damage) {
        if(lockHit) { return false; }

        if(health == null || (health != null && health.CurrentHealth <= 0)) {
            return false;
        }

        lockHit = true;

        StartCoroutine(ProcessHitReaction(forwards, damage));

        return true;
    }
    IEnumerator ProcessHitReaction(bool forwards, float damage) {
        if (health == null || (health != null && health.CurrentHealth <= 0)) {
            yield break;
        }

        // Range(0, 100) yields 0 to 99, and 55 or more is 45 values, so forwards happens 45% of
        // the time.
        forwards = (UnityEngine.Random.Range(0, 100) >= 55);

        if (player) {
            Vector3 desiredRot = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
            this.transform.localRotation = Quaternion.Euler(desiredRot);

            // The tilt axis starts from 0 (x for players, z for others), while the other axes keep
            // the current pose.
            lastRot = new Vector3(0, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
        } else {
            Vector3 desiredRot = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
            this.transform.localRotation = Quaternion.Euler(desiredRot);

            lastRot = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, 0);
        }

        float angle = maxAngle;
        if(player) {
            angle = 30.0f;
        } else {
            // Example: damage 150 gives 40.5 plus 2 to 5, so 42.5 to 45.5 degrees.
            if(damage < 100) {
                angle += UnityEngine.Random.Range(0f, 3f);
            } else if(damage < 200) {
                angle += UnityEngine.Random.Range(2f, 5f);
            } else if (damage < 300) {
                angle += UnityEngine.Random.Range(4f, 8f);
            } else if (damage < 500) {
                angle += UnityEngine.Random.Range(5f, 9.5f);
            } else {
                angle += UnityEngine.Random.Range(7f, 12f);
            }
        }

        // Forwards sweeps to the negative angle first, then back up to 0; backwards goes positive
        // first.
        if (forwards) {
            angle *= -1f;
        }

        //forwards
        if (forwards) {
            if (player) {
                // Each loop step moves SPEED times deltaTime, clamps at the target so the loop
                // ends exactly on it, and yields one frame.
                while (lastRot.x > angle) {
                    //go backwards
                    lastRot -= new Vector3(SPEED * Time.deltaTime, 0, 0);

                    if (lastRot.x < angle) {
                        lastRot.x = angle;
                    }

                    this.transform.localRotation = Quaternion.Euler(lastRot);

                    yield return 0;
                }
                while (lastRot.x < (0)) {
                    //go forwards

                    lastRot += new Vector3(SPEED * Time.deltaTime, 0, 0);

                    if (lastRot.x > 0) {
                        lastRot.x = 0;
                    }

                    this.transform.localRotation = Quaternion.Euler(lastRot);

                    yield return 0;
                }
            } else {
                while (lastRot.z > angle) {
                    //go backwards
                    lastRot -= new Vector3(0, 0, SPEED*Time.deltaTime);

                    if(lastRot.z < angle) {
                        lastRot.z = angle;
                    }

                    this.transform.localRotation = Quaternion.Euler(lastRot);

                    yield return 0;
                }
                while (lastRot.z < (0)) {
                    //go forwards

                    lastRot += new Vector3(0, 0, SPEED * Time.deltaTime);

                    if (lastRot.z > 0) {
                        lastRot.z = 0;
                    }
                    
                    this.transform.localRotation = Quaternion.Euler(lastRot);

                    yield return 0;
                }
            }
        } else {
            //backwards
            if (player) {
                // Mirrors the forwards case with the signs reversed.
                while (lastRot.x < angle) {
                    lastRot += new Vector3(SPEED * Time.deltaTime, 0, 0);

                    if(lastRot.x > angle) {
                        lastRot.x = angle;
                    }

                    this.transform.localRotation = Quaternion.Euler(lastRot);

                    yield return 0;
                }
                while (lastRot.x > (0)) {
                    //go forwards
                    lastRot -= new Vector3(SPEED * Time.deltaTime, 0, 0);

                    if (lastRot.x < 0) {
                        lastRot.x = 0;
                    }

                    this.transform.localRotation = Quaternion.Euler(lastRot);

                    yield return 0;
                }
            } else {
                while (lastRot.z < angle) {
                    lastRot += new Vector3(0, 0, SPEED * Time.deltaTime);

                    if (lastRot.z > angle) {
                        lastRot.z = angle;
                    }

                    this.transform.localRotation = Quaternion.Euler(lastRot);

                    yield return 0;
                }
                while (lastRot.z > (0)) {
                    lastRot -= new Vector3(0, 0, SPEED * Time.deltaTime);

                    if (lastRot.z < 0) {
                        lastRot.z = 0;
                    }

                    this.transform.localRotation = Quaternion.Euler(lastRot);

                    yield return 0;
                }
            }
        }

        // Cleared only when both sweeps finish, which allows the next request.
        lockHit = false;
    }

    private void LateUpdate() {
        // With health missing or zero, the current pose is kept, any sweep is stopped and the
        // component disables itself so this check stops running.
        if (health == null || (health != null && health.CurrentHealth <= 0)) {
            Vector3 desiredRot = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
            this.transform.localRotation = Quaternion.Euler(desiredRot);
            StopAllCoroutines();
            this.enabled = false;
        }
    }
}
