// Stand-in for Opsive Third Person Controller's RigidbodyCharacterController as the game modified it (the asset
// is not available here). It reads the Rewired actions the host set: it moves on "Move Horizontal"/"Move Vertical"
// (world x and z, facing the way it moves), aims while "Aim" is held (turning on the horizontal axis; the vertical
// axis gives the game's outbreakAim: 0 level, 1 up, 2 down), and when "Attack" is pressed while aiming with a gun
// equipped it fires it (RigidbodyCharacterController.Firing.cs). "OnAllowGameplayInput" and "OnDeath" stop it.
using UnityEngine;

namespace Opsive.ThirdPersonController
{
	public partial class RigidbodyCharacterController : MonoBehaviour
	{
		const float MoveSpeed = 4f, TurnSpeed = 180f, AimTilt = 0.5f;

		public int outbreakAim;
		public bool Aiming { get; private set; }
		bool allowInput = true, dead;

		void Awake()
		{
			EventHandler.RegisterEvent<bool>(gameObject, "OnAllowGameplayInput", OnAllowGameplayInput);
			EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);
		}

		void OnDestroy()
		{
			EventHandler.UnregisterEvent<bool>(gameObject, "OnAllowGameplayInput", OnAllowGameplayInput);
			EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);
		}

		void OnAllowGameplayInput(bool allow) { allowInput = allow; }
		void OnDeath(Vector3 position, Vector3 force, GameObject attacker) { dead = true; }

		void Update()
		{
			bool input = allowInput && !dead;
			float h = input ? Host.InputValue("action:Move Horizontal") : 0f;
			float v = input ? Host.InputValue("action:Move Vertical") : 0f;
			Aiming = input && Host.InputValue("action:Aim") != 0f;
			if (Aiming)
			{
				outbreakAim = v > AimTilt ? 1 : v < -AimTilt ? 2 : 0;
				transform.Rotate(0f, h * TurnSpeed * Time.deltaTime, 0f);
				if (Host.InputDown("action:Attack")) FireEquippedGun();
				return;
			}
			outbreakAim = 0;
			Vector3 move = Vector3.ClampMagnitude(new Vector3(h, 0f, v), 1f);
			if (move == Vector3.zero) return;
			transform.position += move * MoveSpeed * Time.deltaTime;
			transform.rotation = Quaternion.LookRotation(move);
		}

		void FireEquippedGun()
		{
			Inventory inventory = GetComponent<Inventory>();
			ItemType type = inventory != null ? inventory.CurrentItemType : null;
			if (type == null) return;
			foreach (ShootableWeapon gun in GetComponentsInChildren<ShootableWeapon>(true))
				if (gun.itemType == type && gun.firePoint != null)
				{
					Fire(inventory, gun.firePoint);
					return;
				}
		}

		// The game's part of the shot (RigidbodyCharacterController.Firing.cs); without that file no shot is fired.
		partial void Fire(Inventory inventory, Transform firePoint);
	}
}
