/*
 * Behavior tree action that writes into a shared bool whether this object's PhotonView is owned
 * locally. It looks up the PhotonView and GameManager once on awake, then keeps returning Running
 * each tick until the GameManager is present and reports first-time setup as done.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.Basic.UnityPlayerPrefs
{
	[TaskDescription("Determines if we own this Photon View.")]
	[TaskCategory("Basic/PhotonIsMine")]

	public class PhotonIsMine : Action
	{
		[RequiredField]
		[Tooltip("Do we own this Photon View?")]
		public SharedBool storeResult;

		private PhotonView photonView;
		private GameManager gameManager;

		public override void OnAwake()
		{
			// get photonView from this object
			photonView = GetComponent<PhotonView>();

			// grab GameManager instance
			gameManager = GameObject.Find("GameScripts").GetComponent<GameManager>();
		}

		public override TaskStatus OnUpdate()
		{
			if (!gameManager)
			{
				if (Debug.isDebugBuild) Debug.Log("<color=red>Can't find the gameManager. BD AI.</color>");
				return TaskStatus.Running;
			}

			if (gameManager && !gameManager.firstTimeSetupDone)
			{
				// keep running while the game has NOT yet been setup
				if (Debug.isDebugBuild) Debug.Log("<color=red>Waiting for game to start. BD AI.</color>");
				return TaskStatus.Running;
			}

			if (!photonView)
			{
				// With no PhotonView on this object, ownership cannot be judged, so the task fails
				// instead of waiting.
				return TaskStatus.Failure;
			}

			// Offline mode counts as ownership even when isMine is false.
			storeResult.Value = PhotonNetwork.offlineMode || photonView.isMine;
			return TaskStatus.Success;
		}

		public override void OnReset()
		{
			storeResult = false;
		}
	}
}
