// Stand-in for EasyInput (tvOS remote input): the events and types the remote handlers use; there is no remote here, so nothing raises them.
using System;
using UnityEngine;

namespace EasyInput.Core
{
	public static class EasyInputHelper
	{
		public static event Action<ButtonClick> On_ClickEnd;
		public static event Action<InputTouch> On_SwipeDetected;
		public static event Action<InputTouch> On_TouchStart;
		public static event Action<InputTouch> On_Touch;
		public static event Action<InputTouch> On_TouchEnd;
	}

	public class InputTouch
	{
		public Vector2 currentTouchPosition;
		public EasyInputConstants.SWIPE_TYPE swipeType;
	}

	public class ButtonClick
	{
		public EasyInputConstants.CLICK_TYPE clickType;
		public EasyInputConstants.CONTROLLER_BUTTON button;
	}

	public static class EasyInputConstants
	{
		public static readonly Vector2 NOT_TOUCHING = new Vector2(-9999f, -9999f);

		public enum SWIPE_TYPE { Up, Down, Left, Right }
		public enum CLICK_TYPE { QuickPress }
		public enum CONTROLLER_BUTTON { AButton, XButton, MenuButton }

		/// <summary>The remote's touch-surface click, which the handlers read as a left mouse click, is its A button.</summary>
		public static class MOUSE_BUTTON
		{
			public const CONTROLLER_BUTTON Left = CONTROLLER_BUTTON.AButton;
		}
	}
}
