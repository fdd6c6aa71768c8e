using UnityEngine;

public class OB3DHoldRotation : MonoBehaviour {
    Quaternion origLocalRot = Quaternion.identity;

    private void Awake() {
        origLocalRot = this.transform.localRotation;
    }

    private void Update() {
        // An identity start rotation is never reapplied, leaving that object unpinned.
        if(origLocalRot != Quaternion.identity) {
            this.transform.localRotation = origLocalRot;
        }
    }
}
