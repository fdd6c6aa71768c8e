/*
 * Inspector settings for whether the camera follows the player, and at what distance.
 */
using UnityEngine;

public class CameraView : MonoBehaviour {
   public bool followPlayer;
   public float distance = 1f;
}
