// Stands in for the InControl gamepad library (not its code): pads that the program playing Unity's
// part attaches and whose buttons and stick it sets between frames.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum InputControlType
	{
		Action1,
		Action2,
		Action3,
		Action4,
		Menu,
		Start
	}

	public class InputControl
	{
		float value;
		int changedFrame = -1;

		public float Value { get { return value; } }
		public bool IsPressed { get { return value > 0.5f; } }

		/// <summary>True only on the frame it goes down.</summary>
		public bool WasPressed { get { return IsPressed && changedFrame == Time.frameCount; } }
		public bool WasReleased { get { return !IsPressed && changedFrame == Time.frameCount; } }

		/// <summary>Takes effect on the next frame.</summary>
		public void SetValue(float newValue)
		{
			if ((newValue > 0.5f) != IsPressed) changedFrame = Time.frameCount + 1;
			value = newValue;
		}
	}

	public class TwoAxisInputControl
	{
		public readonly InputControl Left = new InputControl();
		public readonly InputControl Right = new InputControl();
		public readonly InputControl Up = new InputControl();
		public readonly InputControl Down = new InputControl();
	}

	public class InputDevice
	{
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public readonly TwoAxisInputControl Direction = new TwoAxisInputControl();
		public readonly InputControl LeftStickX = new InputControl();
		public readonly InputControl LeftStickY = new InputControl();

		public InputDevice()
		{
			foreach (InputControlType type in System.Enum.GetValues(typeof(InputControlType))) controls[type] = new InputControl();
		}

		public InputControl GetControl(InputControlType type) { return controls[type]; }

		public InputControl Action1 { get { return controls[InputControlType.Action1]; } }
		public InputControl Action2 { get { return controls[InputControlType.Action2]; } }
		public InputControl Action3 { get { return controls[InputControlType.Action3]; } }
		public InputControl Action4 { get { return controls[InputControlType.Action4]; } }
		public bool MenuWasPressed { get { return controls[InputControlType.Menu].WasPressed; } }

		/// <summary>Holds the left stick, and its Direction, at x and y, each from -1 to 1.</summary>
		public void SetStick(float x, float y)
		{
			LeftStickX.SetValue(x);
			LeftStickY.SetValue(y);
			Direction.Left.SetValue(Mathf.Clamp01(-x));
			Direction.Right.SetValue(Mathf.Clamp01(x));
			Direction.Down.SetValue(Mathf.Clamp01(-y));
			Direction.Up.SetValue(Mathf.Clamp01(y));
		}
	}

	public static class InputManager
	{
		public static readonly List<InputDevice> Devices = new List<InputDevice>();

		public static bool MenuWasPressed
		{
			get { return Devices.Exists(device => device.MenuWasPressed); }
		}
	}
}
