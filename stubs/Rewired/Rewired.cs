// Stand-in for Rewired's ReInput, Player and Joystick (the input library is not available here): the one
// player reads the action state the host set (Host.SetAction / SetActionAxis); no joysticks are attached.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public static PlayerHelper players { get; } = new PlayerHelper();

		public sealed class PlayerHelper
		{
			readonly Player player = new Player();

			// Only player 0 is configured.
			public Player GetPlayer(int playerId) { return playerId == 0 ? player : null; }
		}
	}

	public sealed class Player
	{
		public ControllerHelper controllers { get; } = new ControllerHelper();

		internal Player() { }

		public float GetAxis(string actionName) { return Host.InputValue("action:" + actionName); }
		public bool GetButton(string actionName) { return Host.InputValue("action:" + actionName) != 0f; }
		public bool GetButtonDown(string actionName) { return Host.InputDown("action:" + actionName); }
		public bool GetButtonUp(string actionName) { return Host.InputUp("action:" + actionName); }

		public sealed class ControllerHelper
		{
			public IList<Joystick> Joysticks { get; } = new List<Joystick>().AsReadOnly();
		}
	}

	// No joystick is attached here, so none is ever made and there is no motor to drive.
	public sealed class Joystick
	{
		internal Joystick() { }

		public bool supportsVibration { get { return false; } }
		public void SetVibration(float leftMotorLevel, float rightMotorLevel) { }
		public void StopVibration() { }
	}
}
