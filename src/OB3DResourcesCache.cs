/*
 * During Awake, loads a fixed list of zombie, projectile, explosion, pickup and impact-effect
 * prefabs from Resources, creates one instance of each and switches it off at once. Awake runs as
 * the scene loads, so every listed asset is in memory before play starts. The hidden copies stay
 * in the scene until it unloads, because nothing here keeps or destroys them.
 */
using UnityEngine;

public class OB3DResourcesCache : MonoBehaviour {
	/// <summary>
	/// This script instantiates everything needed to be cached.
	/// </summary>
	void Awake() 
	{
		// One variable is reused for every instance, so once Awake ends this script holds no
		// reference to any copy.
		GameObject fab;
		// Each pair of lines follows the same rule. If Load finds nothing, Instantiate throws. If
		// the asset is not a GameObject, the cast gives null and SetActive throws. Either way, the
		// entries below it are never created.
		fab = Instantiate(Resources.Load("Zombie Female A")) as GameObject;
		fab.SetActive (false);
		// The same prefab is requested a second time, so two inactive copies of it exist.
		fab = Instantiate(Resources.Load("Zombie Female A")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Male B")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Male A")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Brute")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Male Fat")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Grenade Bullet")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Grenade Explosion")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Brute Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Brute Seek Fire")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Crawler Female A Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Crawler Female A Seek Fire")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Crawler Male A Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Crawler Male A Seek Fire")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Crawler Male Seek B")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Female A Poison Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Female A Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Female A Seek Fire")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Male A Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Male A Seek Fire")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Male B Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Male Fat Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Reptile Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Zombie Enforcer Seek")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Grenade Explosion Big")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("C4")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("CD")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Crank")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Floppy")) as GameObject;
		fab.SetActive (false);
		// Three separate blood-ball prefabs follow, and each gets its own hidden instance.
		fab = Instantiate(Resources.Load("BloodBall")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("BloodBallCrit")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("BloodBallMinor")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("BulletImpactMetal")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("Acid Spit")) as GameObject;
		fab.SetActive (false);
		fab = Instantiate(Resources.Load("AcidExplosionEffect")) as GameObject;
		fab.SetActive (false);
	}
}
