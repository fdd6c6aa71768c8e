// Stand-in for the ProgressBar asset's ProgressBarBehaviour (the asset is not available here): Value
// is the percentage to show (0-100); TransitoryValue, the shown fill, moves towards it at 100 per
// second. Nothing is drawn.
using System;
using UnityEngine;

namespace ProgressBar
{
	public class ProgressBarBehaviour : MonoBehaviour
	{
		const float FillSpeed = 100f;
		float value;

		public float Value
		{
			get { return value; }
			set { this.value = Math.Max(0f, Math.Min(100f, value)); }
		}

		public float TransitoryValue { get; set; }

		void Update()
		{
			float step = FillSpeed * Time.deltaTime;
			if (Math.Abs(value - TransitoryValue) <= step) TransitoryValue = value;
			else TransitoryValue += Math.Sign(value - TransitoryValue) * step;
		}
	}
}
