/*
 * Stores the local rotation in Awake and restores it every frame, cancelling any local rotation
 * changes.
 */
using UnityEngine;

public class OB3DHoldRotation : MonoBehaviour {
    Quaternion origLocalRot = Quaternion.identity;

    private void Awake() {
        origLocalRot = this.transform.localRotation;
    }

    private void Update() {
        this.transform.localRotation = origLocalRot;
    }
}
