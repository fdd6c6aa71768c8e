// Stand-in for Unity's UnityEngine.UI value widgets (the engine is not available here): Toggle, Slider,
// Scrollbar, Dropdown and InputField keep their value and raise onValueChanged when it changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		bool isOnValue;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		/// <summary>
		/// Setting isOn here changes only this toggle and raises onValueChanged; Unity's Toggle
		/// also keeps its ToggleGroup in step, which this stub lacks.
		/// </summary>
		public bool isOn
		{
			get { return isOnValue; }
			set
			{
				if (isOnValue == value) return;
				isOnValue = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float minValueValue, maxValueValue = 1f, valueValue;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get { return minValueValue; } set { minValueValue = value; Set(valueValue); } }
		public float maxValue { get { return maxValueValue; } set { maxValueValue = value; Set(valueValue); } }
		public float value { get { return valueValue; } set { Set(value); } }

		void Set(float input)
		{
			float v = input < minValueValue ? minValueValue : input > maxValueValue ? maxValueValue : input;
			if (v == valueValue) return;
			valueValue = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		float valueValue;

		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float value
		{
			get { return valueValue; }
			set
			{
				float v = value < 0f ? 0f : value > 1f ? 1f : value;
				if (v == valueValue) return;
				valueValue = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text { get; set; }
			public OptionData(string text) { this.text = text; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		int valueValue;

		public List<OptionData> options { get; private set; } = new List<OptionData>();
		public Text captionText { get; set; }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		// Kept within the options; without options it stays as it is.
		public int value
		{
			get { return valueValue; }
			set
			{
				if (options.Count == 0) return;
				int v = Math.Clamp(value, 0, options.Count - 1);
				if (v == valueValue) return;
				valueValue = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}

		public void AddOptions(List<OptionData> options)
		{
			this.options.AddRange(options);
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			options.Clear();
			valueValue = 0;
			RefreshShownValue();
		}

		// The caption shows the chosen option's text.
		public void RefreshShownValue()
		{
			if (captionText == null) return;
			captionText.text = options.Count > 0 ? options[Math.Clamp(valueValue, 0, options.Count - 1)].text : "";
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		string textValue = "";
		bool focused, activateNext;

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		/// <summary>
		/// This stub only stores the text, with null becoming ""; Unity's setter also applies the
		/// field's character limit and content type and raises onValueChanged, which this stub
		/// lacks.
		/// </summary>
		public string text { get { return textValue; } set { textValue = value ?? ""; } }
		// Editing starts at the end of the frame it is selected in, and ends on Return, on deselection or
		// when it is disabled, each raising onEndEdit with the text.
		public bool isFocused { get { return focused; } }

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			activateNext = interactable;
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			activateNext = false;
			EndEdit();
			base.OnDeselect(eventData);
		}

		protected override void OnDisable()
		{
			activateNext = false;
			EndEdit();
			base.OnDisable();
		}

		void Update()
		{
			if (focused && Input.GetKeyDown(KeyCode.Return)) EndEdit();
		}

		void LateUpdate()
		{
			if (!activateNext) return;
			activateNext = false;
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) focused = true;
		}

		void EndEdit()
		{
			if (!focused) return;
			focused = false;
			onEndEdit.Invoke(text);
		}
	}
}
