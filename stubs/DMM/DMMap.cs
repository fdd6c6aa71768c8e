// Stand-in for the DMM map asset (DMM.DMMap, its configs, icons and icon labels); the asset is not
// available here. The map keeps its view settings (configs, loaded config, scroll offset) and, on
// Generate, takes in the enabled icons and the labels of the active objects, giving each label a UI
// object under the map. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DMM
{
	[Serializable]
	public class DMMapConfig
	{
		public Transform objectToFocusOn;
		public float zoom = 50f;
	}

	public class DMMap : MonoBehaviour
	{
		public static DMMap instance;

		public DMMapConfig[] configs = { new DMMapConfig(), new DMMapConfig() };
		public int loadedConfig;
		public Vector2 scrollOffset;
		public readonly List<DMMapIcon> icons = new List<DMMapIcon>();
		public readonly List<DMMapIconLabel> labels = new List<DMMapIconLabel>();

		static DMMap() { Host.OnReset(() => instance = null); }

		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			Generate();
		}

		void OnDestroy()
		{
			if (instance == this) instance = null;
		}

		public void Generate()
		{
			icons.Clear();
			icons.AddRange(FindObjectsOfType<DMMapIcon>());
			labels.Clear();
			foreach (DMMapIconLabel label in FindObjectsOfType<DMMapIconLabel>())
			{
				if (label.ui == null)
				{
					GameObject ui = new GameObject(label.name + " Label", typeof(RectTransform));
					ui.transform.SetParent(transform, false);
					label.ui = (RectTransform)ui.transform;
				}
				labels.Add(label);
			}
		}
	}

	// A world object shown on the map while the component is enabled.
	public class DMMapIcon : MonoBehaviour
	{
		void OnEnable()
		{
			if (DMMap.instance != null && !DMMap.instance.icons.Contains(this)) DMMap.instance.icons.Add(this);
		}

		void OnDisable()
		{
			if (DMMap.instance != null) DMMap.instance.icons.Remove(this);
		}
	}

	// A label on the map; ui is its UI object, made by the map's Generate.
	public class DMMapIconLabel : MonoBehaviour
	{
		public RectTransform ui;
	}
}
