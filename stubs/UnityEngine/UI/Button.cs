// Stand-in for UnityEngine.UI.Button: holds the onClick event that a click invokes.
// No pointer clicks happen headless; callers invoke onClick themselves.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
