/*
 * Collects every ReflectionProbe in the scene at Start, waits timeToUpdate seconds, then renders
 * each one once; probes created after Start are not included.
 */
using UnityEngine;
using System.Collections;

public class OB3DUpdateReflectionProbe : MonoBehaviour {
	ReflectionProbe[] probes;
	public float timeToUpdate = 0.5f;
	// Use this for initialization
	void Start () {
		probes = FindObjectsOfType<ReflectionProbe> ();
		StartCoroutine (UpdateProb (timeToUpdate)); 
	}

	IEnumerator UpdateProb(float time) {
		yield return new WaitForSeconds (time);
		for (int i = 0; i < probes.Length; i++) {
			probes [i].RenderProbe();
		}
		yield return null;
	}
}
